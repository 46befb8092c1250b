/*
 * One reward row in the quest complete popup, showing an amount string and its sprite together.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestCompleteRewardItem : MonoBehaviour
{
    [SerializeField] private Text _itemAmount;
    [SerializeField] private Image _itemImage;
	  
    public void InitQuestCompleteRewardItem(string itemAmount, Sprite itemSprite)
    {
        _itemAmount.text = itemAmount;
        _itemImage.sprite = itemSprite;
    }
}
