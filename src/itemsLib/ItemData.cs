/*
 * Builds display data for an item from an XML node plus localized text; the count property reports
 * 1 whenever the stored count is zero.
 */
using Models;
using Engine.Localization;
using utils;
using System.Xml;
using UnityEngine;
namespace itemsLib {
	public class ItemData {
		public MItem item;
		public int id;
		public int gold;
		public int money;
		public string icon;
		public string pic;
		public string name;
		public string about;
		public string friendsRequestType; //this refering to giftboxes

		public ItemData(MItem itemM, ILocalization localization) {
		}

		public ItemData(XmlNode itemXML, ILocalization localization, string countAttributeName = "pack") 
		{
			id = XmlDataAdapter.attrAsInt(itemXML, "id");
			gold = XmlDataAdapter.attrAsInt(itemXML, "gold");
			money = XmlDataAdapter.attrAsInt(itemXML, "money");			
			icon = XmlDataAdapter.attrAsString(itemXML, "pic");
			pic = XmlDataAdapter.attrAsString(itemXML, "pic");
			name = localization["ITEMS_PROD_ID_" + id];
			string label = "ITEMS_ABOUT_ID_" + id;
			// Uses the item-specific description key when localization has it, otherwise a shared
			// description string.
			about = localization.containsString(label) ? localization[label] : localization["ABOUT_PRIMIUM_PRODUCT"];

			// Reads countAttributeName unless it reads as zero, then falls back to the "count"
			// attribute; with pack="0" and count="3", _count becomes 3.
			_count = XmlDataAdapter.attrAsInt(itemXML, XmlDataAdapter.attrAsInt(itemXML, countAttributeName) != 0 ? countAttributeName : "count");
		}

		//this refering to giftboxes
		public ItemData(string friendsRequestType, MItem itemM, ILocalization localization) {
		}

		private int _count = 0;

		public int count {
			get {
				// A stored 0 reads as 1, so callers never see a zero count.
				if (_count == 0) {
					return 1;
				}
				return _count;
			}
			set {
				_count = value;
			}
		}

	}
}
