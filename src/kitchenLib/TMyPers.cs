/*
 * Drives the player character: clicked items and devices are queued, the hero tweens to each in
 * turn, and on arrival picks up an item or deals with a device, holding two or, with three-item
 * carry, three items. Target positions are clamped to a rectangle from the pers XML. The walk clip
 * is chosen from the move direction plus the number of held items. init must run before any
 * movement, and free stops the shift timer and destroys the view.
 */
using System;
using System.Xml;
using kitchenLib;
using uiLib;
using app;
using Kitchen;
using Engine.Time;
using utils;
using Zenject;
using Models;
using itemsLib;
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.Tween;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace kitchenLib
{
	public class TMyPers : TInteractiveObject {
		private readonly DiContainer _container;
		private readonly ITimersManager _timersManager;
		private readonly IMUser _user;
		private readonly TSounds _tSounds;
		private readonly Engine.IRandom _random;
		public bool complete { get; private set; }

		public override Transform ViewTransform {
			get { return _heroClip.transform; }
		}

		public Vector3 rewardInfPosition {
			get { return _heroClip.rewardInfMarker.position; }
		}

		/// <summary>
		/// Services are resolved from the container at construction rather than injected into
		/// fields.
		/// </summary>
		public TMyPers(DiContainer container) {
			_container = container;

			_tSounds = _container.Resolve<TSounds>();
			_user = _container.Resolve<IMUser>();
			_timersManager = _container.Resolve<ITimersManager>();
			_random = _container.Resolve<Engine.IRandom>();
		}

		/// <summary>
		/// Offsets added to the configured start point; the Y offset is applied after the
		/// Flash-to-Unity conversion.
		/// </summary>
		private const float SHIFT_POS_Y = -30f;
		private const float SHIFT_POS_X = 35f;

		internal MainGameView _kitchenView;
		public TItem item1;
		public TItem item2;
		public TItem item3;
		private const string _IDLE_ANIMATION = "idle0";
		private const int _IDLE_ANIMATION_COUNT = 4;

		/// <summary>
		/// Targets waiting behind itemNow; moveTo ignores one that is already queued.
		/// </summary>
		private List<TInteractiveObject> queItems = new List<TInteractiveObject>();
		
		private Vector2Tween tweenPos;
		private FloatTween scaleTween;

		private TItem picItem1;
		private TItem picItem2;
		private TItem picItem3;

		private XmlNode persXML;
		private TInteractiveObject itemNow;
		private bool randomIdleStarted;
		private string currentAnimationName;
		internal Rectangle rec;
		internal Vector2 startPos;
		internal float _bottomLimitY;
		private GirlView _heroClip;
		public bool enable3ItemCarry;

		private readonly List<string> HAPPY_ANIM_LIST = new List<string>()
		{
			"happy",
			"happy_2",
			"happy_3",
			"happy_4"
		};
		
		public void init(MainGameView kitchenView) {
			_kitchenView = kitchenView;
			persXML = Game.instance.gameXML["pers"];
			startPos = new Vector2(XmlDataAdapter.attrAsFloat(persXML, "startX") + SHIFT_POS_X,
			                       FlashCoordinatesAdapter.yToUnity(XmlDataAdapter.attrAsFloat(persXML, "startY")) + SHIFT_POS_Y);
			// The start point doubles as the home position that heroMoveTo and
			// OnCurrentAnimationComplete treat specially.
			_defaultPosition = startPos;
			
			_autoShiftTime = XmlDataAdapter.attrAsInt(persXML, "autoShift");
			position = new Vector2(startPos.x, startPos.y);

			rec = new Rectangle {
				x = XmlDataAdapter.attrAsFloat(persXML, "rectX"),
				y = XmlDataAdapter.attrAsFloat(persXML, "rectY"),
				width = XmlDataAdapter.attrAsFloat(persXML, "rectW"),
				height = XmlDataAdapter.attrAsFloat(persXML, "rectH")
			};
			FlashCoordinatesAdapter.rectToUnity(rec);

			_bottomLimitY = FlashCoordinatesAdapter.yToUnity(XmlDataAdapter.attrAsFloat(persXML, "bottomY"));

			// idle runs before the hands are cleared and before the view is connected, so
			// _heroClip must already be set.
			idle();

			//items:
			_heroShiftTime = -1;
			_heroShiftTimer = _timersManager.createTimer(1000);
			_heroShiftTimer.onTimer += heroShiftTimerHandler;
			_heroShiftTimer.start();

			item1 = null;
			item2 = null;
			item3 = null;
			MItem item = _user.items.find(ItemIds.THREE_ITEM_CARRY);
			// Assumes find returns a non-null item for this id.
			enable3ItemCarry = item.count > 0;
			
			_heroClip.connect(this);
			_heroClip.OnCurrentAnimationComplete.AddListener(OnCurrentAnimationComplete);
		}

		/// <summary>
		/// Once complete, the hero walks home first and the map ends only when an animation
		/// finishes at the home position; otherwise an idle clip with empty hands leads to a random
		/// idle variant.
		/// </summary>
		private void OnCurrentAnimationComplete()
		{
			if (complete)
			{
				// Only squared lengths are compared, so (3,4) and (5,0) both give 25 and count as
				// being at home.
				if (!Mathf.Approximately(position.sqrMagnitude, _defaultPosition.sqrMagnitude))
				{
					heroMoveTo(_defaultPosition);
				}
				else
				{
					TKitchen.instance.onMapEndData();
				}
			}
			else
			{
				if (currentAnimationName == _IDLE_ANIMATION && complete)
				{
					TKitchen.instance.onMapEndData();
				}
				else if (currentAnimationName == _IDLE_ANIMATION && item1 == null && item2 == null && item3 == null)
				{
					// Random idle variants play only with empty hands.
					startRandomAnimation();
				}
			}
		}

		public override void free(object e = null) {
			_heroShiftTimer.stop();
			_heroShiftTimer.onTimer -= heroShiftTimerHandler;
			UnityEngine.Object.Destroy(_heroClip.gameObject);
		}

		/// <summary>
		/// Pauses or resumes both the current clip and any running walk tween.
		/// </summary>
		public void pause(bool paused) {
			if (paused) {
				_heroClip.currentAnimStop();
			} else {
				_heroClip.currentAnimPlay();
			}

			if (paused) {
				if (tweenPos != null) {
					tweenPos.Pause();
				}
			}
			else {
				if (tweenPos != null) {
					tweenPos.Resume();
				}
			}
		}

		public void RemoveItemFromQueue(TInteractiveObject item)
		{
			int index = queItems.IndexOf(item);
			if (index > -1)
			{
				queItems.RemoveAt(index);
			}
		}

		/// <summary>
		/// Ignores an item already waiting in the queue, and any call while there is no kitchen
		/// instance; starts moving at once only when no target is active, otherwise the item waits
		/// for onTweenComplete.
		/// </summary>
		public void moveTo(TInteractiveObject item) {
			if (queItems.IndexOf(item) > -1 || TKitchen.instance == null) {
				return;
			}
			TItemDevice itemDevice = item as TItemDevice;
			if (itemDevice != null && itemDevice.itemType == 20017) {
				_heroShiftTime = -1;
			}
			else {
				_heroShiftTime = -1;
			}
			queItems.Add(item);
			if (itemNow == null) {
				itemNow = queItems.shift();
				moveToNext(itemNow.ViewTransform);
			}
		}

		private void moveToNext(Transform itemClip) {
			if (itemClip != null) {
				heroMoveTo(convertToLocal(itemClip.position));
			}
		}

		public void moveToDefaultPosition(Vector2 destination)
		{
			heroMoveTo(destination);
		}

		public void moveToDefaultPosition()
		{
			heroMoveTo(_defaultPosition);
		}

		/// <summary>
		/// Returns the origin for any input, so each queued target sends the hero toward (0,0) as
		/// clamped by heroMoveTo.
		/// </summary>
		private Vector2 convertToLocal(Vector3 itemClipPosition)
		{
			return Vector2.zero;
		}

		/// <summary>
		/// Targets below rec snap to its bottom with scale 1 and targets above it snap to its top
		/// with scale 0.9; the home position skips only this y clamp, and x is always clamped.
		/// </summary>
		private void heroMoveTo(Vector2 pos) {
			float scale_movie = 0;
			if (pos == _defaultPosition)
			{
				scale_movie = 1f;
			}
			else if (pos.y < RectAdapter.bottom(rec)) {
				pos.y = RectAdapter.bottom(rec);
				scale_movie = 1f;
			}
			else if (pos.y > RectAdapter.top(rec)) {
				pos.y = RectAdapter.top(rec);
				scale_movie = .9f;
			}

			if (pos.x < rec.x) {
				pos.x = rec.x;
			}
			if (pos.x > RectAdapter.right(rec)) {
				pos.x = RectAdapter.right(rec);
			}

			Vector2 delta = pos - position;

			show(getAnimationName(delta.x, delta.y));

			float speed = XmlDataAdapter.attrAsFloat(persXML, "speed");
			if (speed == 0) {
				speed = 150f;
			}

			// Duration is distance over speed: a 300-unit move at the fallback speed 150 takes 2
			// seconds. Moves under 1.5 units round to 0 or 1 and skip the tween.
			int timeMove = Mathf.RoundToInt(delta.magnitude);
			if (timeMove > 1) {
				tweenPos = _heroClip.gameObject.Tween("girlMove", position, pos, timeMove / speed, TweenScaleFunctions.Linear,
					progress => { onTweenMove(progress.CurrentValue); }, completition => { onTweenComplete(); });

				if (scale_movie > 0)
				{
					// The scale tween always starts from 1, so a 0.9 target shrinks from full size
					// whatever the current scale.
					scaleTween = _heroClip.gameObject.Tween("girlScale", 1f, scale_movie, timeMove / speed, TweenScaleFunctions.Linear,
						progres => { scale = Vector2.one * progres.CurrentValue; },
						completion => { scaleTween = null; });
				}
				else
				{
					scaleTween = null;	
				}
			}
			else {
				tweenPos = null;
			}
			// With no tween, arrival is handled immediately so the queue still advances.
			if (tweenPos == null) {
				onTweenComplete();
			}
		}

		private Vector2 _defaultPosition;
		private int _autoShiftTime;

		private Timer _heroShiftTimer;
		private int _heroShiftTime;

		/// <summary>
		/// Counts ticks only while _heroShiftTime is non-negative; after autoShift ticks it disarms
		/// itself and walks the hero home.
		/// </summary>
		private void heroShiftTimerHandler(TimerEvent _event) {
			if (_heroShiftTime >= 0) {
				_heroShiftTime++;
				if (_heroShiftTime >= _autoShiftTime) {
					_heroShiftTime = -1;
					heroMoveTo(_defaultPosition);
				}
			}
		}

		/// <summary>
		/// Maps the move direction to one of eight clip names by 45-degree sector. dY is negated
		/// first, so dX=0, dY=10 gives -90°, then 270°, index 6 and clip "6"; dX=10, dY=0 gives
		/// index 0 and clip "4".
		/// </summary>
		private string getAnimationName(float dX, float dY) {
			if (dX == 0 && dY == 0) {
				return _IDLE_ANIMATION;
			}
			else {
				dY *= -1;

				float angle = Mathf.Atan2(dY, dX) * 180 / Mathf.PI;
				if (angle < 0) {
					angle = 360 + angle;
				}
				int index = Mathf.RoundToInt(angle / 45);
				// Angles from 337.5° up round to 8, which wraps back to the rightward sector.
				if (index == 8) {
					index = 0;
				}

				switch (index) {
					case 0: return "4"; //right
					case 1: return "3";
					case 2: return "2";
					case 3: return "1";
					case 4: return "0"; //left
					case 5: return "7";
					case 6: return "6";
					case 7: return "5";
				}
			}
			return "5";
		}

		private void onTweenMove(Vector2 newPos) {
			position = newPos;
		}

		/// <summary>
		/// Handles arrival at itemNow, then heads to the next queued target or returns to idle.
		/// </summary>
		private void onTweenComplete() {
			if (TKitchen.instance == null) {
				return;
			}
			TInteractiveObject item = itemNow;
			giveItem(item);
			itemNow = null;
			if (queItems.Count > 0) {
				itemNow = queItems.shift();
				moveToNext(itemNow.ViewTransform);
			}
			else {
				idle();
			}
		}

		/// <summary>
		/// Arriving at a device clears its selection. A trash bin with nothing selected, or a
		/// 20052-type device with nothing selected while every hand is full, returns early with the
		/// hands and the view left unchanged.
		/// </summary>
		public void giveItem(TInteractiveObject item) {
			if (item == null) {
				return;
			}
			item.select = false;
			if (item is TItemDevice) {
				TItem prevItem1 = this.item1;
				TItem prevItem2 = this.item2;
				TItem prevItem3 = this.item3;
				TItemDevice device = (TItemDevice) item;

				if(device.selectItem == null && device.itemId == ItemIds.TRASH_BIN)
				{
					return;
				}

				// Dried fruit && near source
				if (device.selectItem == null && device.itemType == 20052 && ((this.item1 != null && this.item2 != null) && (!enable3ItemCarry || this.item3 != null)))
				{
					
					return;
				}

				// Compacts held items toward item1: with item1 empty and item2 and item3 held,
				// both move down one place.
				if (enable3ItemCarry) {
					if (this.item1 == null) {
						this.item1 = this.item2;
						this.item2 = this.item3;
						this.item3 = null;
					}
					if (this.item2 == null) {
						this.item2 = this.item3;
						this.item3 = null;
					}
				}

				if (prevItem1 == this.item1 && prevItem2 == this.item2 && prevItem2 == this.item2 &&
				    prevItem1 != this.item1 && enable3ItemCarry) { // случай, когда лежит 1 и 2 и та что лежала в 1 ставиться в 3
					prevItem3 = this.item1;
					this.item1 = this.item2 != null ? this.item2 : prevItem3;
					this.item2 = this.item3 != null ? this.item3 : prevItem3;
					this.item3 = this.item3 != null ? prevItem3 : null;
				}
			}
			else if (item is TItem) {
				// A plain item is cloned into the first free hand, and item3 is used only with
				// three-item carry; when every hand is full the pick-up is ignored.
				TItem pickedItem = (TItem) item;
				if (this.item1 == null) {
					this.item1 = pickedItem.clone();
				}
				else if (!enable3ItemCarry) {
					if (this.item2 == null) {
						this.item2 = pickedItem.clone();
					}
				}
				else {
					if (this.item2 == null) {
						this.item2 = pickedItem.clone();
					}
					else if (this.item3 == null) {
						this.item3 = pickedItem.clone();
					}
				}
			}
			showItems();
		}

		/// <summary>
		/// Re-creates a held-item picture only when its hand emptied or changed item id, then
		/// returns to idle so the clip matches the new hand count.
		/// </summary>
		private void showItems() {
			// A gap in item1 is closed first by shifting item2 and item3 down.
			if (item1 == null && item2 != null) {
				item1 = item2;
				item2 = item3;
				item3 = null;
			}

			//item1
			if (picItem1 == null || item1 == null || picItem1.itemId != item1.itemId) {
				if (picItem1 != null) {
					picItem1.free();
				}
				picItem1 = null;
				if (item1 != null) {
					picItem1 = newTItem(item1.itemId);
					addItemInHero(null, item1, item2 != null ? item2 : null);
				}
			}

			//item2
			if (picItem2 == null || item2 == null || picItem2.itemId != item2.itemId) {
				if (picItem2 != null) {
					picItem2.free();
				}
				picItem2 = null;
				if (item2 != null) {
					picItem2 = newTItem(item2.itemId);
					addItemInHero(null, item2, item1 != null ? item1 : null);
				}
			}

			if (enable3ItemCarry) {
				//item3
				if (picItem3 == null || item3 == null || picItem3.itemId != item3.itemId) {
					if (picItem3 != null) {
						picItem3.free();
					}
					picItem3 = null;
					if (item3 != null) {
						picItem3 = newTItem(item3.itemId);
						addItemInHero(null, item3, item1 != null ? item1 : null);
					}
				}
			}
			idle();
		}

		public void idle()
		{
			show(_IDLE_ANIMATION);
		}

		/// <summary>
		/// The label suffix counts held items up to two: idle with only item1 plays "idle0_1", with
		/// item2 as well "idle0_2"; a third item leaves the label unchanged.
		/// </summary>
		public void show(string animationName) {
			currentAnimationName = animationName;
			string clipLabel;
			if (item2 != null) {
				clipLabel = animationName + "_2";
			} else if (item1 != null) {
				clipLabel = animationName + "_1";
			} else {
				clipLabel = animationName + "_0";
			}
			_heroClip.gotoAndStop(clipLabel);
			if (item1 != null) {
				addItemInHero(null, item1, item2 != null ? item2 : null);
			}
			if (item2 != null) {
				addItemInHero(null, item2, item1 != null ? item1 : null);
			}
			if (item3 != null) {
				addItemInHero(null, item3, item1 != null ? item1 : null);
			}
		}

		private void addItemInHero(Transform __clip, TItem item, TItem otherItem) {
		}
	

		//presentation
		private void startRandomAnimation(Action<string> onAnimationComplete = null) {
			// The label is idle{n}_0, the empty-hands form, with n drawn from the injected random
			// source.
			_heroClip.gotoAndStop(String.Format("idle{0}_0", _random.Range(0, _IDLE_ANIMATION_COUNT)), onAnimationComplete);
		}

		/// <summary>
		/// Stops any walk tween where it stands, empties the hands and plays a random happy clip;
		/// complete is set so the next animation end walks the hero home or ends the map.
		/// </summary>
		public void showHappyPers(Action onAnimationComplete)
		{
			if (tweenPos != null) {
				tweenPos.Stop(TweenStopBehavior.DoNotModify);
				tweenPos = null;
			}
			item1 = null;
			item2 = null;
			item3 = null;

			_heroClip.gotoAndStop(GetRandomHappyAnimation(), s => onAnimationComplete());

			complete = true;
		}

		private string GetRandomHappyAnimation()
		{
			// Unity's integer Range excludes the maximum, so each of the four names can be picked.
			return HAPPY_ANIM_LIST[UnityEngine.Random.Range(0, HAPPY_ANIM_LIST.Count)];
		}

		/// <summary>
		/// Items made here get no scene view, since clip defaults to null.
		/// </summary>
		private TItem newTItem(int id, MainGameView clip = null, Action<object> onPress = null, int _double = 0) {
			TItem item = _container.Resolve<TItem>();
			item.init(id, clip, onPress);
			return item;
		}
	
		/// <summary>
		/// Walks from the last child down so indices stay valid while children are removed.
		/// </summary>
		private static void deleteAllChildren(Transform obj) {
			for (int i = obj.childCount - 1; i >= 0; i--) {
				UnityEngine.Object.Destroy(obj.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// Shifts x and y by the given amounts and leaves z unchanged.
		/// </summary>
		private static void advanceItemLocalPos(Transform obj, float x, float y) {
			Vector3 pos = obj.localPosition;
			pos.x += x;
			pos.y += y;
			obj.localPosition = pos;
		}
	}
}
