/*
 * Sets the label text to the given item name.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestCompleteItemName : MonoBehaviour
{
    [SerializeField] private Text _itemName;

    public void InitQuestCompleteItemName(string itemName)
    {
        _itemName.text = itemName;
    }
}
