/*
 * Drives a character's sprite animation by keeping one Animator from the list visible at a time,
 * and parents the character's held item views to left and right hand holders that follow marker
 * objects inside that animation. gotoAndStop picks an animator by name, caches its GirlHandMarker
 * children once, and lays the items out again. An animation event whose label ends in "end" fires
 * the one-shot callback and then the UnityEvent. connect must run before any item is placed, since
 * updateHands does nothing until a TMyPers is set. Update moves the holders onto the markers each
 * frame while snapping is on.
 */
using System;
using System.Collections.Generic;
using Animations;
using itemsLib;
using UnityEngine;
using UnityEngine.Events;
using utils;

namespace kitchenLib
{
	public class GirlView : MonoBehaviour
	{
		/// <summary>
		/// Awake hides and disables every entry, and PlayCurrentAnimator matches entries by their
		/// name field, so the first entry with a given name wins.
		/// </summary>
		public AnimatorInfo[] Animators;
		public Transform rewardInfMarker;

		[NonSerialized]
		public UnityEvent OnCurrentAnimationComplete;

		/// <summary>
		/// Filled lazily, one entry per animator the first time it is played; findHand and Update
		/// look it up by the current animator.
		/// </summary>
		private Dictionary<AnimatorInfo, GirlHandMarker[]> _handMarkers;
		public GameObject itemCarry;
		public Transform itemCarryContainer1;
		public Transform itemCarryContainer2;

		[SerializeField]
		private Transform _leftHandHolder;

		[SerializeField]
		private Transform _rightHandHolder;

		/// <summary>
		/// Item views as last laid out by updateHands, rebuilt from the girl's three item slots.
		/// </summary>
		private List<Transform> _items = new List<Transform>();
		/// <summary>
		/// Set once an item is parented to a hand holder; Update only follows markers while it is
		/// true.
		/// </summary>
		private bool _updateHandsSnapping;

		private AnimatorInfo _currentAnimatorInfo;
		/// <summary>
		/// One-shot: cleared after the first "end" label, so later end events only raise
		/// OnCurrentAnimationComplete.
		/// </summary>
		private Action<string> _onCurrentAnimFinished;
		private TMyPers _girl;

		public void connect(TMyPers girl)
		{
			_girl = girl;
			updateHands();
		}

		void Awake()
		{
			// Created here because the field is NonSerialized, so listeners can only be added
			// after Awake.
			OnCurrentAnimationComplete = new UnityEvent();
			_handMarkers = new Dictionary<AnimatorInfo, GirlHandMarker[]>();

			for (int i = 0; i < Animators.Length; i++)
			{
				Animators[i].animator.enabled = false;
				Animators[i].animator.gameObject.SetActive(false);
			}
		}

		void OnDestroy()
		{
			if (OnCurrentAnimationComplete != null)
				OnCurrentAnimationComplete.RemoveAllListeners();
		}

		/// <summary>
		/// Обработчик события анимации
		/// </summary>
		/// <param name="label"></param>
		public void OnEnterFrameHandler(string label)
		{
			//Если мы проиграли анимацию целиком то нужно сообщить контролеру
			if (label.EndsWith("end"))
			{
				if (_onCurrentAnimFinished != null)
				{
					// Passes the name of the animator that is current when the label arrives,
					// which is the one started by the latest gotoAndStop.
					_onCurrentAnimFinished(_currentAnimatorInfo.name);
					_onCurrentAnimFinished = null;
				}
				OnCurrentAnimationComplete.Invoke();
			}
		}

		/// <summary>
		/// Прямой вызов нужной анимации полностью. Но если в рамках анимации есть точки на кадрах, там на этих кадрах будет срабатывать callback похоже на кадровую анимацию
		/// </summary>
		/// <param name="fullName"></param>
		/// <param name="onFinished"></param>
		public void gotoAndStop(string fullName, System.Action<string> onFinished = null)
		{
			// Overwrites any earlier callback, even with null, so a callback still pending from a
			// previous animation never fires.
			_onCurrentAnimFinished = onFinished;
			PlayCurrentAnimator(fullName);
		}

		/// <summary>
		/// Start current animation without exit
		/// </summary>
		/// <param name="fullName"></param>
		private void PlayCurrentAnimator(string fullName)
		{
		//Если мы уже проигрываем какую-то анимацию нужно её остановить
			if (_currentAnimatorInfo != null)
			{
			//Скрываем и выключаем текущий контроллер, чтобы другие контроллеры не получилось запустить неправильно
				_currentAnimatorInfo.animator.gameObject.SetActive(false);
				_currentAnimatorInfo.animator.enabled = false;
			}

		//**Ищем по списку контроллер который будем запускать
			for (int i = 0; i < Animators.Length; i++)
			{
				if (Animators[i].name == fullName)
				{
					// Markers are gathered once per animator and reused on later plays.
					if (!_handMarkers.ContainsKey(Animators[i]))
					{
						GirlHandMarker[] markers = Animators[i].animator.gameObject.GetComponentsInChildren<GirlHandMarker>();
						_handMarkers.Add(Animators[i], markers);
					}

					_currentAnimatorInfo = Animators[i];
                    
					if (!_currentAnimatorInfo.animator.enabled)
						_currentAnimatorInfo.animator.enabled = true;
				//Ставим в видимое состояние
					_currentAnimatorInfo.animator.gameObject.SetActive(true);
					// Laying the items out again moves them onto the hand markers of the newly
					// shown animation.
					updateHands();
					// If no name matches, the previous animator stays current but hidden and
					// disabled.
					return;
				}
			}
		}

		/// <summary>
		/// Остановка текущей анимации
		/// </summary>
		public void currentAnimStop()
		{
			if (_currentAnimatorInfo.animator != null)
				_currentAnimatorInfo.animator.enabled = false;
		}

		/// <summary>
		/// Проигрыш текущей анимации
		/// </summary>
		public void currentAnimPlay()
		{
			if (_currentAnimatorInfo.animator != null)
				_currentAnimatorInfo.animator.enabled = true;
		}

		/// <summary>
		/// Returns the first marker on the requested side, or null when the current animator has no
		/// cached markers or none on that side.
		/// </summary>
		private Transform findHand(bool left)
		{
			if (!_handMarkers.ContainsKey(_currentAnimatorInfo))
				return null;

			foreach (var marker in _handMarkers[_currentAnimatorInfo])
			{
				if (marker.IsLeft == left)
				{
					return marker.transform;
				}
			}

			return null;
		}

		private void updateHands()
		{
			if (_girl == null)
				return;//Еще не успело подконнектисться

			// Intersecting the old items with the new list leaves the views still held; the loop
			// below destroys every other non-null old view.
			HashSet<Transform> itemsToKeep = new HashSet<Transform>(_items);
			List<Transform> newItems = new List<Transform>();

			addItem(newItems, _girl.item1);
			addItem(newItems, _girl.item2);
			addItem(newItems, _girl.item3);

			itemsToKeep.IntersectWith(newItems);

			// Walks backwards so RemoveAt does not shift entries not yet visited.
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				if (_items[i] == null)
				{
					_items.RemoveAt(i);
				}
				else if (_items[i].gameObject == null)
				{
					_items.RemoveAt(i);
				}
				else if (!itemsToKeep.Contains(_items[i]))
				{
					Destroy(_items[i].gameObject);
					_items.RemoveAt(i);
				}
			}

			// The list is then replaced outright by the new views in slot order item1, item2,
			// item3, with empty slots skipped.
			_items.Clear();
			_items.AddRange(newItems);

			itemCarry.SetActive(_items.Count == 3);

			// Example: with item1 and item3 set, Count is 2, so item1 goes to the left hand and
			// item3 to the right. With three items the carry object takes the left hand and holds
			// the first two in its containers, and the third goes to the right hand.
			switch (_items.Count)
			{
				case 0:
					_updateHandsSnapping = false;
					break;
				case 1:
					tryToSnapToHand(_items[0], true);
					break;
				case 2:
					tryToSnapToHand(_items[0], true);
					tryToSnapToHand(_items[1], false);
					break;
				case 3:
					tryToSnapToHand(itemCarry.transform, true);
					UnityAdapter.addChild(itemCarryContainer1, _items[0], true);
					UnityAdapter.addChild(itemCarryContainer2, _items[1], true);
					tryToSnapToHand(_items[2], false);
					break;
				default:
					_updateHandsSnapping = false;
					break;
			}
		}

		/// <summary>
		/// A slot whose view transform is null is logged but still added as a null entry.
		/// </summary>
		private void addItem(List<Transform> newItems, TItem item)
		{
			if (item != null)
			{
				if (item.ViewTransform == null)
				{
					Debug.LogError("MC DESTROYED");
				}
				newItems.Add(item.ViewTransform);
			}
		}

		/// <summary>
		/// Moves the holder to the marker's position and parents the item to it; with no marker on
		/// that side the item is left untouched.
		/// </summary>
		private void tryToSnapToHand(Transform item, bool isLeftHand)
		{
			Transform hand = findHand(isLeftHand);

			if (hand == null)
				return;

			if (isLeftHand)
			{
				_leftHandHolder.position = hand.position;
				UnityAdapter.addChild(_leftHandHolder, item, true);
			}
			else
			{
				_rightHandHolder.position = hand.position;
				UnityAdapter.addChild(_rightHandHolder, item, true);
			}

			_updateHandsSnapping = true;
			item.localScale = Vector3.one * 0.01f;
		}

		private void Update()
		{
			if (_updateHandsSnapping)
			{
				// Snapping switches itself off once both holders are empty.
				_updateHandsSnapping = _leftHandHolder.childCount > 0 || _rightHandHolder.childCount > 0;
				var markers = _handMarkers[_currentAnimatorInfo];
				var count = markers.Length;
				for (var i = 0; i < count; i++)
				{
					if (markers[i].IsLeft)
					{
						_leftHandHolder.position = markers[i].transform.position;
					}
					else
					{
						_rightHandHolder.position = markers[i].transform.position;
					}
				}
			}
		}
	}
}
