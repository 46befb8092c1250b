/*
 * Names the three tabs quests are grouped under: main, daily and weekly.
 */
namespace Kitchen
{
    public enum QuestTabType
    {
		Main,
		Daily,
		Weekly,
	}
}
