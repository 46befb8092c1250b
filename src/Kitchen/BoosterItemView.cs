using System;
using System.Xml;
using UnityEngine;
using Zenject;
using Models;
using Engine;
using Engine.Bindings;
using Engine.Localization;
using app;
using utils;

namespace Kitchen
{
	/// <summary>
	/// Binds one booster slot in the shop to the user's inventory. setData looks up the owned item
	/// by the node's id, and the count and isChecked properties notify bindings through OnChanged
	/// on every real change. Pressing the slot toggles selection when the booster is owned.
	/// Otherwise it opens the buy window and rereads the count when the purchase callback runs.
	/// </summary>
	public class BoosterItemView : MonoBehaviour, ISourceProvider, IObservable
	{
		[Inject]
		private IMUser _user;
		
		[Inject]
		private ILocalization _localization;
		
		[Inject]
		private DiContainer _container;
		#region ISourceProvider

		/// <summary>
		/// Bindings reach this view only under the name "itemView"; any other name yields null.
		/// </summary>
		public object getSource(string name)
		{
			switch(name)
			{
				case "itemView":
						return this;
				default:
					return null;		
			}
		}
		#endregion
		
		#region IObservable
		public Action<string, object, object> OnChanged { get; set; }
		#endregion
		
		#region Inner
		
		public GameObject BG_ON = null;
		public GameObject BG_OFF = null;

		public XmlNode xmlData;
		private string _itemImageKey;
		
		public MItem itemDat { get; private set; } //What is behind the item
		
		public void setData(XmlNode model)
		{
			xmlData = model;//the booster in ShopPopup
			// Resetting selection here raises an isChecked change if the slot was checked before.
			isChecked = false;
			
			// itemDat is used without a null check on the next lines, so the node's id must exist
			// in the user's items.
			itemDat = _user.items.find(xmlData.attrAsInt("id", false));
			_itemImageKey = xmlData.attrAsString("pic");
			count = itemDat.count;//Amount of booster
		}
		
		public void updateItemCount() {
			itemDat = _user.items.find(xmlData.attrAsInt("id", false));
			count = itemDat.count;
		}

		#endregion

		public string itemImageKey
		{
			get { return _itemImageKey; }
		}
		
		public const string field_count = "count";
		private int _count;
		public int count
		{
			get
			{
				return _count;
			}
			set
			{
				// Equal values are ignored, so listeners see only real transitions, with the old
				// and new values.
				if(_count != value)
				{
					int prev = _count;
					_count = value;
					
					WindowModelHelper.safeCall(OnChanged, field_count, prev, _count);
				}
			}
		}

		public const string field_isChecked = "isChecked";
		private bool _isChecked;
		public bool isChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				if(_isChecked != value)
				{
					bool prev = _isChecked;
					_isChecked = value;
					
					WindowModelHelper.safeCall(OnChanged, field_isChecked, prev, _isChecked);
				}
			}
		}

		//Click on Booster inside bank
		public void itemPressed()
		{
			if (count > 0) {//If owned by the player
				//Toggle BG effect
				isChecked = !isChecked;
				// The two backgrounds are always kept opposite to each other, following isChecked.
				BG_OFF.SetActive(!isChecked);
				BG_ON.SetActive(isChecked);
			} else {//Not owned by the player thus calls the buy window
				var buy = _container.Resolve<buy.Buy>();
				var data = new itemsLib.ItemData(xmlData, _localization) {item = itemDat};
				// The callback rereads count from itemDat once the buy window reports back.
				buy.item(data, () => {
					count = itemDat.count;
				});
			}
		}
	}
}
