/*
 * Fills one column of the merge popup with gold, premium, location and level taken from the given
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MergePopupItem : MonoBehaviour
{
	[SerializeField] private Text _goldCounText;
	[SerializeField] private Text _premCounText;
	[SerializeField] private Text _locationText;
	[SerializeField] private Text _levelText;

	public void SetMergeItemData(Kitchen.MergePopupData mergeData)
	{
		_goldCounText.text = mergeData.GoldAmount.ToString();
		_premCounText.text = mergeData.PremAmount.ToString();
		// Locations are shown one-based, so a CurrentLocation of 0 appears as "1".
		_locationText.text = (mergeData.CurrentLocation + 1).ToString();
		_levelText.text = mergeData.CurrentLevel.ToString();
	}
}
