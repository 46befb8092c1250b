/*
 * A level door on the map, bound to one TLocation model. connect stores the sounds, adds the click
 * handler and binds the location, and reconnect can swap in another location later. On each
 * location change, refresh copies the location's visibility, number, timer, lock and stars onto
 * the view. A click plays the bad-click sound for a locked location, or the normal click
 * otherwise, then passes the press to the location.
 */
using mapLib;
using sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using utils;

namespace app
{
	// a level door on a floor of the map: shows its location and opens it on click
	public class Door : MonoBehaviour
	{
		/// <summary>
		/// Holds the door's id and touch area for other code; it is rebuilt on every reconnect.
		/// </summary>
		public class DoorData
		{
			public readonly int Id;
			public readonly GameObject doorTouchArea;

			public DoorData(int id, GameObject doorTouchArea)
			{
				Id = id;
				this.doorTouchArea = doorTouchArea;
			}
		}

		[SerializeField] private bool _isBonus = false;
		[SerializeField] private ClickReciever _touchArea = null;
		[SerializeField] private Text _levelNumber = null;
		[SerializeField] private Text _timerText = null;
		[SerializeField] private GameObject _lock = null;
		[SerializeField] private GameObject _stars = null;
		[SerializeField] private GameObject _star0 = null;
		[SerializeField] private GameObject _star1 = null;
		[SerializeField] private GameObject _star2 = null;

		private TLocation _location;
		private TSounds _sounds;

		public bool isBonus
		{
			get { return _isBonus; }
		}

		public int locationId
		{
			get { return _location.id; }
		}

		public DoorData doorData { get; private set; }

		public void connect(TLocation location, ILibrary library, TSounds sounds)
		{
			_sounds = sounds;
			_touchArea.onFastClick.AddListener(onClick);
			reconnect(location);
		}

		public void reconnect(TLocation location)
		{
			// Unsubscribes from the previous location first, so the door never refreshes for a
			// location it no longer shows.
			if (_location != null)
				_location.OnChanged -= onLocationChanged;
			_location = location;
			_location.OnChanged += onLocationChanged;
			doorData = new DoorData(location.id, _touchArea.gameObject);
			refresh();
		}

		public bool isActiveNoBonus()
		{
			return !_location.isBonusLevel && _location.doorState == TLocation.OPEN_STATE;
		}

		public void EnableStars(bool enable, int count)
		{
			_stars.SetActive(enable);
			// Stars are cumulative: a count of 2 shows the first two, 0 shows none, and counts
			// above 3 show all three.
			_star0.SetActive(count >= 1);
			_star1.SetActive(count >= 2);
			_star2.SetActive(count >= 3);
		}

		private void refresh()
		{
			gameObject.SetActive(_location.visible);
			_levelNumber.text = _location.levelNumber;
			_timerText.text = _location.timerText;
			_timerText.gameObject.SetActive(_location.timerVisible);
			_lock.SetActive(_location.lockVisible);
			EnableStars(_location.starsVisible, _location.getStars());
		}

		private void onLocationChanged(string field, object oldVal, object newVal)
		{
			refresh();
		}

		private void onClick(bool isDown, PointerEventData eventData, object passedObject)
		{
			_sounds.PlaySound(_location.isLocked ? SoundConstants.BAD_CLICK : SoundConstants.BTN_CLICK);
			_location.onPress();
		}

		private void OnDestroy()
		{
			// The null check covers a door destroyed before it was ever connected.
			if (_location != null)
				_location.OnChanged -= onLocationChanged;
		}
	}
}
