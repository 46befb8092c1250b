/*
 * Holds one building floor's level range and stairs state, and reports each change through
 * OnChanged as a field name with old and new values. After construction, injection calls init,
 * which reads minLevel, maxLevel and bonusLevel from the floor's XML node. init then calls
 * checkStairState, which derives the active flag, stairs visibility and movement permission from
 * the user's level. The click and escalator methods only forward events to listeners, and clicks
 * are dropped while the floor cannot be entered.
 */
using Engine;
using Xmls;
using System;
using System.Collections.Generic;
using System.Xml;
using Models;
using UnityEngine;
using Zenject;
using utils;
using app;

namespace mapLib
{
	public class TFloor : IObservable
	{
		private readonly TPlayerZonesController _controller;

		[Inject]
		private GameXmlWrapper _gameXml;

		[Inject]
		private ILog _log;

		[Inject]
		private IMUser _user;

		public const string field_OnPlayEscalator = "OnPlayEscalator";

		public const string field_OnStopEscalator = "OnStopEscalator";

		public const string field_OnClickEscalator = "OnClickEscalator";

		public const string field_OnClickFloor = "OnClickFloor";

		public const string field_OnChagePointerPosition = "OnChagePointerPosition";

		private Vector2 _pointerPosition;

		public const string field_isActive = "isActive";

		private bool _isActive;

		public const string field_isStairsVisible = "isStairsVisible";

		private bool _isStairsVisible;

		public int id;

		public int minLevel;

		public int maxLevel;

		public int bonusLevel;

		public Vector2 stairsPos;

		public float floorHeight;

		public float floorWidth;

		public float stairWidth;

		public float floorYPos;

		public float doorActiveX;

		/// <summary>
		/// Door x position per location id. getDoorPositionByLocationId returns 0 for an id that is
		/// not present.
		/// </summary>
		public Dictionary<int, float> doors;

		private TMap _map;

		/// <summary>
		/// Starts true and is recomputed by checkStairState. While false, OnClickEscalator and
		/// OnClickFloor raise no event.
		/// </summary>
		private bool _canMoveInFloor = true;

		public static string NAME = "TFloor";

		public Action<string, object, object> OnChanged
		{
			get;
			set;
		}

		public XmlNode floorXml
		{
			get;
			private set;
		}

		public Vector2 OnChagePointerPosition
		{
			get
			{
				return _pointerPosition;
			}
			set
			{
				// Every setter notifies, even when the new value equals the old one.
				Vector2 oldValue = _pointerPosition;
				_pointerPosition = value;
				WindowModelHelper.safeCall(OnChanged, "OnChagePointerPosition", oldValue, _pointerPosition);
			}
		}

		public bool isActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				bool oldValue = _isActive;
				_isActive = value;
				WindowModelHelper.safeCall(OnChanged, "isActive", oldValue, _isActive);
			}
		}

		public bool isStairsVisible
		{
			get
			{
				return _isStairsVisible;
			}
			set
			{
				bool oldValue = _isStairsVisible;
				_isStairsVisible = value;
				WindowModelHelper.safeCall(OnChanged, "isStairsVisible", oldValue, _isStairsVisible);
			}
		}

		/// <summary>
		/// Only stores the arguments. id must be right before init, because init loads the floor
		/// XML by id.
		/// </summary>
		public TFloor(TPlayerZonesController controller, TMap map, int id)
		{
			_controller = controller;
			this.id = id;
			doors = new Dictionary<int, float>();
			_map = map;
		}

		/// <summary>
		/// Runs as an injection method, after _gameXml and _user are set.
		/// </summary>
		[Inject]
		public void init()
		{
			floorXml = _gameXml.getFloor(id);
			minLevel = XmlDataAdapter.attrAsInt(floorXml, "minLevel");
			maxLevel = XmlDataAdapter.attrAsInt(floorXml, "maxLevel");
			bonusLevel = XmlDataAdapter.attrAsInt(floorXml, "bonusLevel");
			checkStairState();
		}

		public void playStair(bool up)
		{
			WindowModelHelper.safeCall(OnChanged, "OnPlayEscalator", null, up);
		}

		public void stopStair()
		{
			WindowModelHelper.safeCall(OnChanged, "OnStopEscalator", null, null);
		}

		public bool isFloorLevel(TLocation location)
		{
			// A regular level belongs to the floor when its id is within minLevel..maxLevel
			// inclusive. For example, with 10..19, id 19 matches and 20 does not. A bonus level
			// matches only bonusLevel exactly.
			if (!location.isBonusLevel)
			{
				return location.id >= minLevel && location.id <= maxLevel;
			}
			return location.id == bonusLevel;
		}

		public void checkStairState()
		{
			// The floor is active once the user reaches minLevel. Stairs show once the level
			// passes maxLevel, except for the exact pair of values tested below, which hides them.
			isActive = minLevel <= _user.level;
			if (maxLevel == 433 && _user.level == 434)
			{
				isStairsVisible = false;
			}
			else
			{
				isStairsVisible = maxLevel < _user.level;
			}
			// Movement uses the smaller of level and unlockBlockLevel from the global game user.
			// For example, level 25, unlock 20 and minLevel 22 give 20, so moving is blocked.
			int openLevel = Mathf.Min(app.Game.instance.user.level, app.Game.instance.user.unlockBlockLevel);
			_canMoveInFloor = minLevel <= openLevel;
		}

		public Vector3 getOpenedDoorPosition()
		{
			return new Vector3(doorActiveX, floorYPos);
		}

		public float getDoorPositionByLocationId(int locationId)
		{
			// Linear scan over the doors. A door stored at 0 cannot be told apart from a missing
			// one.
			foreach (KeyValuePair<int, float> door in doors)
			{
				if (door.Key == locationId)
				{
					return door.Value;
				}
			}
			return 0f;
		}

		public void OnClickEscalator(int id, Vector3 position)
		{
			if (!_canMoveInFloor)
			{
				return;
			}
			// The floor id and click position travel as the event's two values.
			WindowModelHelper.safeCall(OnChanged, "OnClickEscalator", id, position);
		}

		public void OnClickFloor(int id, Vector3 position)
		{
			if (!_canMoveInFloor)
			{
				return;
			}
			WindowModelHelper.safeCall(OnChanged, "OnClickFloor", id, position);
		}
	}
}
