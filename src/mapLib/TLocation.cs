/*
 * Models one level door on the map as observable fields that views read by name: door state and
 * type, level number, difficulty, star goal, win counters, stars and a bonus countdown. Injection
 * runs init, which gets the level data (created for bonus levels, looked up on the user's map
 * otherwise) and fills the labels. For a bonus door with time left, init also starts a timer, and
 * updateContent then sets the locked and open state. update refreshes a bonus door from new
 * progress data and restarts its timer; free stops it. onPress checks lock, completion and XML,
 * then moves the player and may start the game.
 */
using Engine;
using Engine.Time;
using kitchenLib;
using Models;
using System;
using Kitchen;
using UnityEngine;
using Zenject;
using tutorialLib;
using utils;
using app;
using Engine.Localization;

namespace mapLib
{
	public class TLocation : IObservable
	{
		[Inject]
		private readonly IMUser _user;

		[Inject]
		private readonly MLocationFactory _locationFactory;

		[Inject]
		private readonly IUIManager _uiManager;

		[Inject]
		private readonly Tutorial _tutorial;

		[Inject]
		private readonly ILog _log;

		[Inject]
		private readonly IGame _game;

		[Inject]
		private readonly ILocalization _localization;

		[Inject]
		private readonly ITimersManager _timersManager;

		public int id
		{
			get;
			private set;
		}

		public Action<string, object, object> OnChanged
		{
			get;
			set;
		}

		/// <summary>
		/// The two values doorState takes in updateContent.
		/// </summary>
		public const int CLOSED_STATE = 1;

		public const int OPEN_STATE = 2;

		public readonly TMap map;

		public MLocation location;

		/// <summary>
		/// Non-null only while a bonus countdown runs. free stops it and clears it.
		/// </summary>
		private Timer _timer;

		private bool _isLocked;

		public const string field_doorState = "doorState";

		private int _doorState;

		private const string field_doorType = "doorType";

		private DoorType _doorType;

		public const string field_visible = "visible";

		public const string field_lockVisible = "lockVisible";

		public const string field_levelNumber = "levelNumber";

		private string _levelNumber;

		public const string field_levelDifficulty = "levelDifficulty";

		private int _levelDifficulty;

		public const string field_starsGoal = "starsGoal";

		private int _starsGoal;

		public const string field_timerVisible = "timerVisible";

		private bool _timerVisible;

		public const string field_timerText = "timerText";

		private string _timerText;

		public const string field_starsVisible = "starsVisible";

		public const string field_win0 = "win0";

		private bool _win0;

		public const string field_win1 = "win1";

		private bool _win1;

		public const string field_win2 = "win2";

		private bool _win2;

		public const string field_star0 = "star0";

		private bool _star0;

		public const string field_star1 = "star1";

		private bool _star1;

		public const string field_star2 = "star2";

		private bool _star2;

		public bool isLocked => _isLocked;

		/// <summary>
		/// Completed means three or more stars; played means at least one.
		/// </summary>
		public bool isCompleted => location.stars > 2;

		public bool isPlayed => location.stars > 0;

		public bool isBonusLevel
		{
			get;
			private set;
		}

		public int doorState
		{
			get
			{
				return _doorState;
			}
			set
			{
				// Every setter in this class notifies, even when the value is unchanged.
				int oldValue = _doorState;
				_doorState = value;
				WindowModelHelper.safeCall(OnChanged, "doorState", oldValue, _doorState);
			}
		}

		public DoorType doorType
		{
			get
			{
				return _doorType;
			}
			set
			{
				DoorType oldValue = _doorType;
				_doorType = value;
				WindowModelHelper.safeCall(OnChanged, "doorType", oldValue, _doorType);
			}
		}

		public bool visible
		{
			get
			{
				return _visible;
			}
			set
			{
				bool oldValue = _visible;
				_visible = value;
				WindowModelHelper.safeCall(OnChanged, "visible", oldValue, _visible);
			}
		}

		public bool lockVisible
		{
			get
			{
				return _lockVisible;
			}
			set
			{
				bool oldValue = _lockVisible;
				_lockVisible = value;
				WindowModelHelper.safeCall(OnChanged, "lockVisible", oldValue, _lockVisible);
			}
		}

		public string levelNumber
		{
			get
			{
				return _levelNumber;
			}
			set
			{
				string oldValue = _levelNumber;
				_levelNumber = value;
				WindowModelHelper.safeCall(OnChanged, "levelNumber", oldValue, _levelNumber);
			}
		}

		public int levelDifficulty
		{
			get
			{
				return _levelDifficulty;
			}
			set
			{
				int oldValue = _levelDifficulty;
				_levelDifficulty = value;
				WindowModelHelper.safeCall(OnChanged, "levelDifficulty", oldValue, _levelDifficulty);
			}
		}

		public int starsGoal
		{
			get
			{
				return _starsGoal;
			}
			set
			{
				int oldValue = _starsGoal;
				_starsGoal = value;
				WindowModelHelper.safeCall(OnChanged, "starsGoal", oldValue, _starsGoal);
			}
		}

		public bool timerVisible
		{
			get
			{
				return _timerVisible;
			}
			set
			{
				bool oldValue = _timerVisible;
				_timerVisible = value;
				WindowModelHelper.safeCall(OnChanged, "timerVisible", oldValue, _timerVisible);
			}
		}

		public string timerText
		{
			get
			{
				return _timerText;
			}
			set
			{
				string oldValue = _timerText;
				_timerText = value;
				WindowModelHelper.safeCall(OnChanged, "timerText", oldValue, _timerText);
			}
		}

		public bool starsVisible
		{
			get
			{
				return _starsVisible;
			}
			set
			{
				bool oldValue = _starsVisible;
				_starsVisible = value;
				WindowModelHelper.safeCall(OnChanged, "starsVisible", oldValue, _starsVisible);
			}
		}

		public bool win0
		{
			get
			{
				return _win0;
			}
			set
			{
				bool oldValue = _win0;
				_win0 = value;
				WindowModelHelper.safeCall(OnChanged, "win0", oldValue, _win0);
			}
		}

		public bool win1
		{
			get
			{
				return _win1;
			}
			set
			{
				bool oldValue = _win1;
				_win1 = value;
				WindowModelHelper.safeCall(OnChanged, "win1", oldValue, _win1);
			}
		}

		public bool win2
		{
			get
			{
				return _win2;
			}
			set
			{
				bool oldValue = _win2;
				_win2 = value;
				WindowModelHelper.safeCall(OnChanged, "win2", oldValue, _win2);
			}
		}

		public bool star0
		{
			get
			{
				return _star0;
			}
			set
			{
				bool oldValue = _star0;
				_star0 = value;
				WindowModelHelper.safeCall(OnChanged, "star0", oldValue, _star0);
			}
		}

		public bool star1
		{
			get
			{
				return _star1;
			}
			set
			{
				bool oldValue = _star1;
				_star1 = value;
				WindowModelHelper.safeCall(OnChanged, "star1", oldValue, _star1);
			}
		}

		public bool star2
		{
			get
			{
				return _star2;
			}
			set
			{
				bool oldValue = _star2;
				_star2 = value;
				WindowModelHelper.safeCall(OnChanged, "star2", oldValue, _star2);
			}
		}

		public static string NAME = "TLocation";

		private bool _visible = true;

		private bool _lockVisible = true;

		private bool _starsVisible = true;

		/// <summary>
		/// Stores identity only. The level data is loaded later by init.
		/// </summary>
		public TLocation(TMap map, int id, bool isBonus)
		{
			this.map = map;
			this.id = id;
			isBonusLevel = isBonus;
		}

		[Inject]
		public void init()
		{
			// Bonus progress is fetched for every door, but it picks the level data only for bonus
			// doors. It also decides the bonus lock in updateContent.
			BaseUser.MapProgressData bonusLevelData = _user.getBonusLevelData(id);
			location = (isBonusLevel ? _locationFactory.Create(id, bonusLevelData, true) : _user.map.findLocation(id));
			setDoorType();
			if (!isBonusLevel)
			{
				levelNumber = (id + 1).ToString();
				levelDifficulty = location.levelDifficulty;
				// starGoalData is indexed by winCount. The guard keeps the index at 0..2.
				if (location.winCount <= 2)
				{
					starsGoal = location.starGoalData[location.winCount];
				}
			}
			else
			{
				levelNumber = "";
				// Remaining time is activation date minus server time. A bonus door with no data
				// or no time left is hidden instead of counting down.
				long timeLeft = location.activedDate - _game.serverTime;
				if (bonusLevelData != null && timeLeft > 0)
				{
					timerText = createTimerText(timeLeft);
					timerVisible = true;
					_timer = _timersManager.createTimer(60000);
					_timer.onTimer += timerHandler;
					_timer.start();
				}
				else
				{
					visible = false;
				}
			}
			updateContent(bonusLevelData);
		}

		public int StarsToWin()
		{
			// Goal for the next win. For example, winCount 1 reads starGoalData[1].
			return location.starGoalData[location.winCount];
		}

		private void updateContent(BaseUser.MapProgressData data)
		{
			// A bonus door is locked when it has no progress data. A regular door is locked when
			// its id exceeds the smaller of level and unlockBlockLevel. For example, level 12 and
			// unlock 10 lock id 11 but not id 10. Only the unlocked current level or an unlocked
			// bonus door opens.
			_isLocked = (isBonusLevel ? (data == null) : (id > Mathf.Min(_user.level, _user.unlockBlockLevel)));
			if (!_isLocked && (id == _user.level || isBonusLevel))
			{
				doorState = OPEN_STATE;
				starsVisible = false;
			}
			else
			{
				doorState = CLOSED_STATE;
				starsVisible = true;
			}
			lockVisible = _isLocked;
			updateStars(location.stars);
			updateWinCounters(location.winCount);
		}

		/// <summary>
		/// Null data is ignored. Otherwise the door is shown and free removes the old timer first,
		/// so only one handler stays subscribed. timerHandler runs once at the end so the text is
		/// current at once.
		/// </summary>
		public void update(BaseUser.MapProgressData data)
		{
			if (data != null)
			{
				visible = true;
				location.update(data);
				free();
				_timer = _timersManager.createTimer(60000);
				_timer.onTimer += timerHandler;
				_timer.start();
				updateContent(data);
				timerHandler(TimerEvent.TIMER);
			}
		}

		private void timerHandler(TimerEvent evt)
		{
			// Locked doors never count down. When time runs out, the door is hidden and the timer
			// stopped.
			if (!_isLocked)
			{
				long timeLeft = location.activedDate - _game.serverTime;
				if (timeLeft <= 0)
				{
					visible = false;
					free();
				}
				else
				{
					timerText = createTimerText(timeLeft);
					timerVisible = true;
				}
			}
		}

		private string createTimerText(long time)
		{
			// The duration is formatted with "^" between its parts, then split. The pieces become
			// the format arguments {0}, {1}, and so on of the localized pattern.
			return string.Format(_localization["BONUS_DOOR_TIMER_FORMAT"], DateFormater.getFormatedDuration(time, "^").Split('^'));
		}

		public void free()
		{
			if (_timer != null)
			{
				_timer.stop();
				_timer.onTimer -= timerHandler;
				_timer = null;
			}
		}

		public void fakePressOnLocation()
		{
			onPress();
		}

		public void MoveCharacterInBackground()
		{
			map.playerZone.gotoLevel(this);
		}

		/// <summary>
		/// Checks run in order: locked only logs, three or more wins shows the well-done popup, and
		/// missing XML shows a new-level message. A bonus door moves the player and tries to start.
		/// A regular door first records its code as the target level and the user's current level,
		/// and signals the shop button check.
		/// </summary>
		public void onPress()
		{
			if (_isLocked)
			{
				_log.log("LOCKED");
				return;
			}
			if (location.winCount >= 3)
			{
				_uiManager.showWindow(typeof(WellDonePopupWindow));
				return;
			}
			if (location.xml == null)
			{
				_uiManager.showWindow(typeof(TMessageBoxWindow)).setData(_localization["NEW_LEVEL_TITLE"], _localization["NEW_LEVEL"], null);
				return;
			}
			if (isBonusLevel)
			{
				map.playerZone.gotoLevel(this);
				onMoveComplete();
				return;
			}
			TPlayerZonesController.goToLevel = location.code;
			_user.currentLevelId = location.code;
			WindowModelHelper.safeCall(OnChanged, "CHECK_SHOP_BUTTON_ANIMATION", null, null);
			map.playerZone.gotoLevel(this);
			onMoveComplete();
		}

		private void onMoveComplete()
		{
			// Does nothing unless exactly one window is open and no kitchen exists. After that,
			// the game starts when the tutorial is hidden or maxOpenLevelId is 1.
			if (_uiManager.openCount != 1 || TKitchen.instance != null)
			{
				return;
			}
			if (_tutorial.Visible && _user.maxOpenLevelId == 1)
			{
				_game.startGame(map, this);
			}
			else if (!_tutorial.Visible)
			{
				_game.startGame(map, this);
			}
		}

		private void setDoorType()
		{
			if (isBonusLevel)
			{
				doorType = DoorType.bonus;
			}
			else
			{
				doorType = DoorType.conventional;
			}
		}

		private void updateWinCounters(int count)
		{
			// Flags are cumulative. For example, count 2 sets win0 and win1 but not win2.
			win0 = count >= 1;
			win1 = count >= 2;
			win2 = count >= 3;
		}

		private void updateStars(int count)
		{
			star0 = count >= 1;
			star1 = count >= 2;
			star2 = count >= 3;
		}

		public int getStars()
		{
			return location.stars;
		}

		/// <summary>
		/// Star numbers 1..3 map to star0..star2, and any other number gives false. Once any win
		/// flag is set, the result is always false. For example, with 2 stars and no wins, star 2
		/// gives true.
		/// </summary>
		public bool isStarReceived(int star)
		{
			bool result = false;
			switch (star)
			{
			case 1:
				result = _star0;
				break;
			case 2:
				result = _star1;
				break;
			case 3:
				result = _star2;
				break;
			}
			if (win0 || win1 || win2)
			{
				result = false;
			}
			return result;
		}
	}
}
