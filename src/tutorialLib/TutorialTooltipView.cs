/*
 * Keeps three serialized tooltip layouts and makes one of them current according to a type string.
 * The Enabled properties expose the parts of whichever layout is current.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace tutorialLib
{
	public class TutorialTooltipView : MonoBehaviour
	{

		[SerializeField] private TooltipItemView _toolTip_1;
		[SerializeField] private TooltipItemView _toolTip_2;
		[SerializeField] private TooltipItemView _toolTip_3;

		private TooltipItemView _currentTooltip;

		public void SetTooltipViewByType(string tooltipType)
		{
			// Strings other than "0" to "3" change nothing, so the previous selection stays in
			// place.
			switch (tooltipType)
			{
				// "0" hides every layout yet still makes the first one current, so the Enabled
				// properties return the first layout's parts while it is hidden.
				case ("0"):
				{
					_toolTip_1.TooltipRect.gameObject.SetActive(false);
					_toolTip_2.TooltipRect.gameObject.SetActive(false);
					_toolTip_3.TooltipRect.gameObject.SetActive(false);
					_currentTooltip = _toolTip_1;
					break;
				}
				case ("1"):
				{
					_toolTip_1.TooltipRect.gameObject.SetActive(true);
					_toolTip_2.TooltipRect.gameObject.SetActive(false);
					_toolTip_3.TooltipRect.gameObject.SetActive(false);
					_currentTooltip = _toolTip_1;
					break;
				}
				case ("2"):
				{
					_toolTip_1.TooltipRect.gameObject.SetActive(false);
					_toolTip_2.TooltipRect.gameObject.SetActive(true);
					_toolTip_3.TooltipRect.gameObject.SetActive(false);
					_currentTooltip = _toolTip_2;
					break;
				}
				case ("3"):
				{
					_toolTip_1.TooltipRect.gameObject.SetActive(false);
					_toolTip_2.TooltipRect.gameObject.SetActive(false);
					_toolTip_3.TooltipRect.gameObject.SetActive(true);
					_currentTooltip = _toolTip_3;
					break;
				}
			}
		}

		public RectTransform EnabledTooltipRect
		{
			get
			{
				// Before any valid type has been set, this property and the other Enabled
				// properties return null.
				if (_currentTooltip == null)
				{
					return null;
				}

				return _currentTooltip.TooltipRect;
			}
		}

		public Text EnabledTooltipText
		{
			get
			{
				if (_currentTooltip == null)
				{
					return null;
				}

				return _currentTooltip.TooltipText;
			}
		}

		public Text EnabledTooltipNextButtonLabel
		{
			get
			{
				if (_currentTooltip == null)
				{
					return null;
				}

				return _currentTooltip.NextButtonLabel;
			}
		}

		public RectTransform EnabledTooltipNextButtonRect
		{
			get
			{
				if (_currentTooltip == null)
				{
					return null;
				}
				return _currentTooltip.TooltipBtnRect;
			}
		}

	}

	/// <summary>
	/// Serializable, so each layout's references are set in the inspector on TutorialTooltipView.
	/// </summary>
	[Serializable]
	public class TooltipItemView
	{
		public RectTransform TooltipRect;
		public RectTransform TooltipBtnRect;
		public Text NextButtonLabel;
		public Text TooltipText;
	}

}
