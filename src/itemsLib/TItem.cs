/*
 * Wraps one item id: init looks up its XML definition and the user's upgrade level, and optionally
 * binds the matching scene view to this object. Shared services come from static fields that must
 * be set before init or findDataItems run.
 */
using Kitchen;
using System;
using app;
using System.Xml;
using Models;
using utils;
using kitchenLib;
using System.Collections.Generic;
using Engine;
using Engine.Localization;
using Xmls;
using Zenject;
using static UnityEngine.Object;
using DigitalRuby.Tween;
using UnityEngine;

namespace itemsLib {

	public class TItem : TInteractiveObject {
		
		[Inject] private mwUtils _mwutils;

		private ItemView _view;
		public int itemId;
		public ItemXmlData itemXML;
		public int CurrentLevel;
		public override Transform ViewTransform 
		{
			get 
			{
				// Without a bound view, falls back to the pic transform.
				return _view == null ? pic : _view.transform;
			}
		}

		public BaseItemView View 
		{
			get { return _view; }	
		}

		public virtual List<TItem> subitems { get { return null; } } 

		private Transform pic;
		private FloatTween _scaleTween;

		public static Xmls.ItemsXmlWrapper _itemsXml;

		public static app.ILibrary _library;
		public static ILog _log;
		public static TSounds tSounds;
		public static DiContainer _container;
		public static IUIManager _uiManager;

		public virtual void init(int id, MainGameView clipKitchen = null, Action<object> onPress = null) {
			itemId = id;
			itemXML = _itemsXml.GetItem(id);
			_onPress = onPress;
			// Assumes the user's item list has an entry for this id.
			CurrentLevel = app.Game.instance.user.items.getItem(id).upgrade;
			if (clipKitchen != null) {
				_view = clipKitchen.GetItem(itemId);
				if (_view != null)
				{
					_view.MouseEnabled = true;
					_view.Connect(this);
				}
				
				
			}
		}

		/// <summary>
		/// Resolves a fresh instance from the container and inits it with the same id and callback
		/// but no scene view, so the copy is not bound to any scene object.
		/// </summary>
		public TItem clone() {
			TItem newItem = _container.Resolve<TItem>();
			newItem.init(itemId, null, _onPress);
			return newItem;
		}

		public virtual void free() {

		}

		protected override void showClickState() {
		}

		protected override void OnSelect(bool selected) {
		}

		
		public static List<ItemXmlData> findDataItems(XmlNodeList xmlItemsList)
		{
			List<ItemXmlData> items = new List<ItemXmlData>();
			for (int i = 0; i < xmlItemsList.Count; i++) {
				int itemId = XmlDataAdapter.attrAsInt(xmlItemsList[i], "id");
				ItemXmlData item = _itemsXml.GetItem(itemId);
				// Ids with no XML definition are dropped, so the result can be shorter than the
				// node list.
				if (item != null)
					items.Add(item);
			}

			return items;
		}

		public bool isPremium() {
			return false;
		}

	}

}
