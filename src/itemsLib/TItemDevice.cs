/*
 * Extends an item into a kitchen device: init binds either a device view with cooking slots or a
 * plate view. For a device view it builds one slot per view slot, each using the cooking and burn
 * times of the current upgrade level. Slot queries and Clear then work over that slot list.
 */
using System.Xml;
using System;
using kitchenLib;
using Kitchen;
using utils;
using System.Collections.Generic;
using Engine;
using System.Xml.XPath;
using DigitalRuby.Tween;
using Engine.Time;
using UnityEngine;
using Object = UnityEngine.Object;

namespace itemsLib 
{
	public class TItemDevice : TItem {
		private readonly ITime _time;
		private readonly tutorialLib.Tutorial _tutorial;
		private readonly ICoroutineHost _coroutineHost;
		/// <summary>
		/// Hides the base View property; ViewTransform reads this one, so it is null when no view
		/// was found.
		/// </summary>
		public BaseItemView View 
		{
			get;
			private set;
		}
		public int itemType { get; private set; }
		public TItem selectItem;
		public List<TItem> selectItems;
		public bool busy;

		public override List<TItem> subitems {
			get { return selectItems; }
		}

		public override Transform ViewTransform {
			get { return View == null ? null : View.transform; }
		}

		public List<TItemDeviceSlot> slots { get; private set; }
		private FloatTween _scaleTween;

		public TItemDevice(ITime time, ICoroutineHost coroutineHost, tutorialLib.Tutorial tutorial)
		{
			_time = time;
			_coroutineHost = coroutineHost;
			_tutorial = tutorial;
		}
		
		public override void init(int id,  MainGameView clipKitchen = null, Action<object> onPress = null) {
			base.init(id, clipKitchen, onPress);
			// clipKitchen must be non-null here, unlike in the base init; the lookup is tried
			// first as a device view, then as a plate view.
			View = (clipKitchen.findDevice(id) as ItemDeviceView);
			if (View != null)
			{
				View.gameObject.SetActive(true);
				View.Connect(this);
				slots = new List<TItemDeviceSlot>();
				for (int i = 0; i < View.SlotCount(); i++)
				{
					var slot = new TItemDeviceSlot();
					// CurrentLevel indexes the Upgrades list, so it must be within its range.
					ItemUpgradeData data = View.ItemData.itemXML.Upgrades[CurrentLevel];
					slot.Init(data.CookingTime, data.BurnTime, ((ItemDeviceView)View).GetSlot(i),
						_coroutineHost, _time, View.AutoCooking, _tutorial, itemXML, tSounds);
					slots.Add(slot);
				}
			}
			else 
			{
				View = (clipKitchen.findDevice(id) as PlateDeviceView);
				if (View != null)
				{
					View.gameObject.SetActive(true);
					View.Connect(this);
				}
			}
			// Created on every path, while slots stays null unless a device view was found, so
			// slot queries need one.
			selectItems = new List<TItem>();
		}

		protected override void OnSelect(bool selected) {
			// The checkmark is created once and attached under a child named Canvas, or under the
			// first child when there is none; later calls only toggle it.
			if (_checkMark == null) {
				_checkMark = _library.createMovieClip("checkmark");
				Transform canvasObj = ViewTransform.FindChildRecursive("Canvas");
				if (canvasObj == null)
				{
					canvasObj = ViewTransform.GetChild(0);
				}
				canvasObj.addChild(_checkMark);
				
			}
			_checkMark.gameObject.SetActive(selected);
		}

		public TItemDeviceSlot GetFreeSlot()
		{
			// Returns the first Free slot, or null if none.
			return slots.Find(slot => slot.CurrentState == DeviceSlotState.Free);
		}

		public bool HasBusySlot()
		{
			for (int i = 0; i < slots.Count; i++)
			{
				if (slots[i].CurrentState == DeviceSlotState.Cooking)
				{
					return true;
				}
			}
			return false;
		}

		public bool HasBurningSlot()
		{
			for (int i = 0; i < slots.Count; i++)
			{
				// A Finished slot is what counts as burning here.
				if (slots[i].CurrentState == DeviceSlotState.Finished)
				{
					return true;
				}
			}
			return false;
		}

		public void Clear()
		{
			if(slots == null) return;
			for (int i = 0; i < slots.Count; i++)
			{
				slots[i].Clear();
			}
		}
		
		private float maxProcTime;
		private float maxOutTime;

		private int startTime, lastTime;
		private bool _paused;

		private XmlNode recipiesXML;

		private int _dishVariants; //для конфеты, лолипопа например - у них есть разная композиция
		private bool _isDishBurns;  //для печи, сгорает пирог, или нет
		public static bool oneCupOnly = false;

		private Coroutine _cookingProcessor;
		private bool _isCooking;

		public static bool instantCookShowTutorial;
	}
}
