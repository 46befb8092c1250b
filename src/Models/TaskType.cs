/*
 * The explicit values zero to thirteen keep each task kind's number fixed even if members are
 * reordered.
 */
namespace Models
{
	public enum TaskType {
		mans					=	0,
		upgrades				=	1,
		money					=	2,
		coins					=	3,
		dishId					=	4,
		boosterId				=	5,
		mapLevelsWin			=	6,
		daysCombo				=	7,
		noTrash					=	8,
		noClientsLose			=	9,
		noBurned				=	10,
		winLevelCombo			=	11,
		winLevelComboDay		=	12,
		upgradeSpendCoins		=	13,
	}
}
