/*
 * Drives the player avatar across a vertical stack of map floors: floor creation, walking, stair
 * climbing and reaching level doors. init builds one TFloor per id in the map XML's
 * floorsFrom..floorsTo range and routes their click events into onFloorClick, which accepts input
 * only in the WAIT state. Movement is a chain of tweens: each finished tween enters
 * onTweenComplete, which reads _nextMoveType to climb (useStair), leave a stair (stairOut) or
 * stop, while _finishFloorID and _finishX carry the final target across floors. Long jumps are
 * shortened by teleportationPlayer, and listeners get pointer updates through OnChanged.
 */
using app;
using Engine;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using utils;
using Zenject;
using Object = System.Object;

namespace mapLib
{
    public class TPlayerZonesController : IObservable
    {
        /// <summary>
        /// Event names raised through OnChanged: the position event carries floor id and x, the
        /// visibility event carries false to hide the pointer.
        /// </summary>
        public const string field_setPointerPosition = "setPointerPosition";
        public const string field_setPointerVisability = "setPointerVisability";
	    
        [Inject]
        private TPlayer _player;

        [Inject]
        private IMUser _user;

        [Inject]
        private IUnlocksAll _unlocksAll;

        [Inject] 
        private TFloorFactory _floorFactory;
        
	    [Inject]
        private TMapNavigator _mapNavigator;
        
        public bool isInit { get; set; }
        public int floorsFrom => _floorsFrom;
        public int floorsTo => _floorsTo;
        public int currentFloorId => _currentFloor == null ? -1 : _currentFloor.id;
        public TLocation startLocation
        {
            set
            {
                _startLocation = value;
            }
        }
        public int startLocationId
        {
            get
            {
                if (_startLocation == null)
                    return -1;
                return _startLocation.id;
            }
        }
        
        public Action<String, object, object> OnChanged { get; set; }
        /// <summary>
        /// Proxies the injected player's floor id; reads 0 and ignores writes when no player is
        /// injected.
        /// </summary>
        public int playerFloorID
        {
            get => _player != null ? _player.currentFloorID : 0;
            set
            {
                if (_player != null)
                {
                    _player.currentFloorID = value;
                }
            }
        }
        /// <summary>
        /// Movement state machine; WAIT means idle and is the only state in which onFloorClick and
        /// gotoLevel take new input.
        /// </summary>
        public NextMoveType _nextMoveType { get; private set; }

        private TMap _map;
        private List<TFloor> _zones;
        private int _floorsFrom;
        private TLocation _startLocation;
        private int _floorsTo;
        private string levelNumber;
        private TFloor _currentFloor;
        
        /// <summary>
        /// Final target of a multi-floor move; stairOut sets _finishFloorID to -1 once that floor
        /// is reached.
        /// </summary>
        private float _finishX;
        private int _finishFloorID;
        /// <summary>
        /// When true, the next completed walk returns to WAIT; useStair clears it so stair tweens
        /// keep the chain going.
        /// </summary>
        private bool _setWaitAfterComplete;
	    /// <summary>
	    /// _newX is the last horizontal target and is reused by onTweenComplete after stair tweens;
	    /// _newY is the stair tween's vertical target.
	    /// </summary>
	    private float _newX;
	    private float _newY;     
	    /// <summary>
	    /// Callback queued by gotoLevel, run once when the chained move ends in WAIT.
	    /// </summary>
	    private Action _onGoToLevel = null;

        public static int goToLevel = -1;

        /// <summary>
        /// One-shot switch: when false, the next arrival skips the level callback and resets this
        /// to true.
        /// </summary>
        public static bool needOpenLevel = true;
        
        public static bool isTutorialLevelEnded = false;

        public enum NextMoveType
        {
            MOVE_IN_FLOOR = 0,
            UP_ON_STAIR = 1,
            DOWN_ON_STAIR = 2,
            GO_TO_STAIR = 3,
            STAIR_OUT_CURRENT_FLOOR = 4,
            STAIR_OUT_UP_FLOOR = 5,
            WAIT = 6
        }
        
        /// <summary>
        /// With a location, the player stands at that level's door on its floor, or at the floor's
        /// stairs when the location is the unlock-blocked level and an unlock is active. Without
        /// one, the start location comes from the user's level and the player stands at the floor's
        /// opened door. Both paths end in WAIT; the remove/add checks then only snap y to the floor
        /// line, since the floor id was just synced.
        /// </summary>
        private void setStartPosition(TLocation location)
        {
            _player.isAvailable = false;

            if (location != null)
            {
                _user.currentLevelId = location.id;

                _currentFloor = getFloorByLevel(location);
	            
	            if (_user.unlockBlockLevel == location.id && _unlocksAll.activedUnlock != null)
	            {
		            _player.updatePostion(new Vector3(_currentFloor.stairsPos.x, _currentFloor.stairsPos.y));
	            }
	            else if(isTutorialLevelEnded)
	            {
		            // Same placement as the default branch; the tutorial flag is consumed here.
		            isTutorialLevelEnded = false;
		            _player.updatePostion(new Vector3(_currentFloor.getDoorPositionByLocationId(location.id), _currentFloor.getOpenedDoorPosition().y));
	            }
	            else
	            {
		            _player.updatePostion(new Vector3(_currentFloor.getDoorPositionByLocationId(location.id), _currentFloor.getOpenedDoorPosition().y));
	            }

	            _player.isAvailable = true;
                
                _player.currentFloorID = _currentFloor.id;
            }
            else
            {
                _startLocation = _map.locations.Find(x => x.id == _user.level);
                _currentFloor = getFloorByLevel(_startLocation);
                
                _player.updatePostion(_currentFloor.getOpenedDoorPosition());
                _player.isAvailable = true;
                
                _player.currentFloorID = _currentFloor.id;
	            
            }

	        _nextMoveType = NextMoveType.WAIT;
        
            checkNeedRemovePlayer();
            checkNeedAddPlayer();
        }

        /// <summary>
        /// Must run before anything reads _zones. Example: floorsFrom = 3 and floorsTo = 6 create
        /// floors 3 to 6 at list indices 0 to 3.
        /// </summary>
        public void init(TMap map)
        {
            _map = map;

            _zones = new List<TFloor>();
            _floorsFrom = XmlDataAdapter.attrAsInt(map.mapXML, "floorsFrom");
            _floorsTo = XmlDataAdapter.attrAsInt(map.mapXML, "floorsTo");

            for (var id = _floorsFrom; id <= _floorsTo; id++)
            {
                TFloor newFloor = _floorFactory.Create(this, map, id);
                newFloor.OnChanged += onInnerObjectsClicked;
                _zones.Add(newFloor);
            }

            isInit = true;
        }

        public void setStartPlayerPosition(TLocation location)
        {
            setStartPosition(location);
        }
        
        /// <summary>
        /// Hides the player when its stored floor id no longer matches the tracked floor, leaving
        /// _currentFloor null for checkNeedAddPlayer.
        /// </summary>
        public void checkNeedRemovePlayer()
        {
            if(_currentFloor != null && _player.currentFloorID != _currentFloor.id)
            {
                _player.isAvailable = false;
                _currentFloor = null;
            }
        }
        
        /// <summary>
        /// Floor id -1 puts the player on the bottom floor at the stairs, one floor height below
        /// its line, and keeps the id -1. Any other untracked id goes through UpdateGirlPos. A
        /// tracked floor only has y snapped to its line.
        /// </summary>
        public void checkNeedAddPlayer()
        {
            if (_currentFloor == null)
            {
                if (_player.currentFloorID == -1)
                {
                    _currentFloor = getFloorById(_floorsFrom);
                    _player.updatePostion(new Vector3(_currentFloor.stairsPos.x,  _currentFloor.floorYPos - _currentFloor.floorHeight));
                    _player.isAvailable = true;
                    _player.currentFloorID = -1;
                }
                else
                {
                    UpdateGirlPos();
                    _player.isAvailable = true;
                }
            }
            else
            {
                _player.updatePostion(new Vector3(_player.currentPosition.x, _currentFloor.floorYPos));
                _player.isAvailable = true;
            }
        }

        /// <summary>
        /// Ids at or below floorsFrom go to the bottom floor, all others to the top floor. An
        /// opened-door x of exactly 0 counts as none, and the door with the smallest key (bottom)
        /// or largest key (top) is used instead.
        /// </summary>
        private void UpdateGirlPos()
        {
            if (_floorsFrom >= _player.currentFloorID)
            {
                _currentFloor = getFloorById(_floorsFrom);
                var floorX = _currentFloor.getOpenedDoorPosition().x;
                if (floorX == 0f)
                {
                    var floor_Key = int.MaxValue;
                    foreach (var f in _currentFloor.doors)
                    {
                        floor_Key = Math.Min(floor_Key, f.Key);
                    }

                    floorX = _currentFloor.doors[floor_Key];
                }
                _player.updatePostion(new Vector3(floorX, _currentFloor.floorYPos, 0));
            }
            else
            {
                _currentFloor = getFloorById(_floorsTo);
                var floorX = _currentFloor.getOpenedDoorPosition().x;
                if (floorX == 0f)
                {
                    var floor_Key = int.MinValue;
                    foreach (var f in _currentFloor.doors)
                    {
                        floor_Key = Math.Max(floor_Key, f.Key);
                    }
                    floorX = _currentFloor.doors[floor_Key];
                }
                _player.updatePostion(new Vector3(floorX, _currentFloor.floorYPos, 0f));
            }
        }

        /// <summary>
        /// After the pointer is shown and a long jump is shortened, three cases follow. On the same
        /// floor the player walks there, or descends if the teleport left DOWN_ON_STAIR. On another
        /// floor the target is recorded and the player heads to a stair. With no current floor the
        /// player enters from above (top floor's stairs, going down) or from below (x 150 on the
        /// bottom floor).
        /// </summary>
        public void onFloorClick(int id, float x)
        {
            if (_nextMoveType != NextMoveType.WAIT)
                return;

            setPointer(id, x);
            teleportationPlayer(id);

            if (_currentFloor != null && _currentFloor.id == id)
            {
                if (_nextMoveType == NextMoveType.DOWN_ON_STAIR)
                {
                    _finishX = x;
                    _finishFloorID = id;

                    useStair();
                }
                else
                {
                    goToFloorPosition(x, true);
                }
            }
            else if (_currentFloor != null)
            {
                _finishFloorID = id;
                _finishX = x;

                if (_nextMoveType == NextMoveType.DOWN_ON_STAIR)
                {
                    useStair();
                }
                else
                {
                    goToStair(id);
                }
            }
            else
            {
                // Floor id -1 is handled together with ids above floorsTo here.
                if (_player.currentFloorID == -1 || _player.currentFloorID > _floorsTo)
                {
                    _currentFloor = getFloorById(_floorsTo);
                    _player.isAvailable = true;

                    _player.updatePostion(new Vector3(_currentFloor.stairsPos.x, _currentFloor.floorYPos + _currentFloor.floorHeight));
                    _nextMoveType = NextMoveType.DOWN_ON_STAIR;

                    _finishFloorID = id;
                    _finishX = x;

                    useStair();
                }
                else if (_player.currentFloorID < _floorsFrom)
                {
                    _currentFloor = getFloorById(_floorsFrom);
                    _player.isAvailable = true;

                    _player.updatePostion(new Vector3(150, _currentFloor.floorYPos));

                    _finishFloorID = id;
                    _finishX = x;

                    goToFloorPosition(x, true);
                }
            }
        }

        /// <summary>
        /// UP targets the floor line above, or the top of this floor when no floor is above, and
        /// becomes STAIR_OUT_UP_FLOOR. DOWN targets this floor's line and becomes
        /// STAIR_OUT_CURRENT_FLOOR. needGoToUp is read before the switch overwrites the state, so
        /// the stair animation gets the original direction.
        /// </summary>
        private void useStair()
        {
            _setWaitAfterComplete = false;

            var needGoToUp = _nextMoveType == NextMoveType.UP_ON_STAIR;

            switch (_nextMoveType)
            {
                case NextMoveType.UP_ON_STAIR:
                {
                    var upFloor = getFloorById(_currentFloor.id + 1);
                    if (upFloor != null)
                    {
                        _newY = upFloor.floorYPos;
                        _nextMoveType = NextMoveType.STAIR_OUT_UP_FLOOR;
                    }
                    else
                    {
                        _newY = _currentFloor.floorYPos + _currentFloor.floorHeight;
                        _nextMoveType = NextMoveType.STAIR_OUT_UP_FLOOR;
                    }

                    break;
                }
                case NextMoveType.DOWN_ON_STAIR:
                {
                    _newY = _currentFloor.floorYPos;
                    _nextMoveType = NextMoveType.STAIR_OUT_CURRENT_FLOOR;
                    break;
                }
            }

            _player.startTween(new Vector3(_currentFloor.stairsPos.x, _newY), onTweenComplete);
            _currentFloor.playStair(needGoToUp);
        }

        /// <summary>
        /// Going down uses the stair of the floor below, so _currentFloor moves down one before the
        /// walk; going up uses this floor's stair. Example: on floor 5 targeting 2 sets
        /// DOWN_ON_STAIR and walks to floor 4's stairs x.
        /// </summary>
        private void goToStair(int id)
        {
            _nextMoveType = id < _currentFloor.id ? NextMoveType.DOWN_ON_STAIR : NextMoveType.UP_ON_STAIR;
            if (id < _currentFloor.id)
            {
                _currentFloor = getFloorById(_currentFloor.id - 1);
            }

            var x = _currentFloor.stairsPos.x;

            goToFloorPosition(x);
        }

        /// <summary>
        /// When x already matches and the player is on the finish floor, no tween starts: the state
        /// goes straight to WAIT and the pointer is hidden. Otherwise nextWait decides whether the
        /// finished tween ends the chain.
        /// </summary>
        public void goToFloorPosition(float x, bool nextWait = false)
        {
            if (x == _player.currentPosition.x && _finishFloorID == _player.currentFloorID)
            {
	            _nextMoveType = NextMoveType.WAIT;
                WindowModelHelper.safeCall(OnChanged, field_setPointerVisability, null, false);
	            _player.updateAnimDirection(TPlayer.AnimationDirection.Idle);
            }
            else
            {
                _setWaitAfterComplete = nextWait;

                _newX = x;
                if(_newX != _player.currentPosition.x)
                {
                    if (_newX > _player.currentPosition.x)
                        _player.updateAnimDirection(TPlayer.AnimationDirection.Right);
                    else
                        _player.updateAnimDirection(TPlayer.AnimationDirection.Left);
                }
                _player.startTween(new Vector3(_newX, _player.currentPosition.y), onTweenComplete);
                
            }
        }

        /// <summary>
        /// Snaps the player to (_newX, current floor line) and switches to WAIT if the walk was
        /// final. Then UP/DOWN climb, STAIR_OUT_* leave the stair, and WAIT runs the queued level
        /// callback unless needOpenLevel was false, in which case that flag is reset. The callback
        /// is cleared in both cases.
        /// </summary>
        private void onTweenComplete()
        {
	        _player.updateAnimDirection(TPlayer.AnimationDirection.Up);
            _player.currentPosition = new Vector3(_newX, _currentFloor.floorYPos);
            
            if (_setWaitAfterComplete)
            {
                _nextMoveType = NextMoveType.WAIT;
                WindowModelHelper.safeCall(OnChanged, field_setPointerVisability, null, false);
	            _player.updateAnimDirection(TPlayer.AnimationDirection.Idle);
            }
			
            switch (_nextMoveType)
            {
                case NextMoveType.UP_ON_STAIR:
                case NextMoveType.DOWN_ON_STAIR:
                {
                    useStair();
                    break;
                }
                case NextMoveType.STAIR_OUT_CURRENT_FLOOR:
                case NextMoveType.STAIR_OUT_UP_FLOOR:
                {
                    stairOut();
                    break;
                }

                case NextMoveType.WAIT:
                {
                    if (_onGoToLevel != null && needOpenLevel)
                    {
	                    _onGoToLevel();
	                    _onGoToLevel = null;
                    }
					else
					{
						needOpenLevel = true;
						_onGoToLevel = null;
					}

                    break;
                }
            }
        }

        /// <summary>
        /// Picks the floor two steps from id toward the player's side, clamped to the range. With
        /// floors 1..10: player on 9 and id 3 give 5; player on 2 and id 8 give 6; player on 10 and
        /// id 9 give 10.
        /// </summary>
        private int getNeighboringFloorID(int id)
        {
            int floorID;
            if (_player.currentFloorID > id)
            {
                floorID = id + 2;
                if (floorID > _floorsTo)
                    floorID = _floorsTo;
            }
            else
            {
                floorID = id - 2;
                if (floorID < _floorsFrom)
                    floorID = _floorsFrom;
            }
            return floorID;
        }
        
        public TLocation getLocationById(int id)
        {
            foreach (var location in _map.locations)
            {
                if (location.id == id)
                    return location;
            }

            return null;
        }
        
        /// <summary>
        /// nextLevelId is the smallest of the last floor's maxLevel, the user level and the
        /// unlock-blocked level; 40, 35 and 30 give 30. A goToLevel at or below it is pressed and
        /// centered. Otherwise, when the blocked level sets the cap and an unlock is active, a
        /// click on the current floor's stairs is simulated.
        /// </summary>
        public void updateState(bool needGoToLevel)
        {
            foreach (var zone in _zones)
            {
                zone.checkStairState();
            }

            if (needGoToLevel)
            {
                var nextLevelId = Mathf.Min(_zones[_zones.Count - 1].maxLevel, _user.level, _user.unlockBlockLevel);
                if (goToLevel <= nextLevelId)
                {
                    var location = getLocationById(goToLevel);
                    if (location != null)
                    {
                        location.fakePressOnLocation();
                        _mapNavigator.centerOnLevel(location);
                    }
                }
                else if (nextLevelId == _user.unlockBlockLevel && _unlocksAll.activedUnlock != null)
                {
                    if (_currentFloor != null)
                    {
                        onFloorClick(_currentFloor.id, _currentFloor.stairsPos.x);
                    }
                }
            }
        }

        public TFloor getFloorByIndex(int index)
        {
            return _zones[index];
        }
        
        public TFloor getFloorById(int id)
        {
            foreach (var floor in _zones)
            {
                if (floor.id == id)
                    return floor;
            }

            return null;
        }

        public TFloor getFloorByLevel(TLocation location)
        {
            if(location != null)
            {
                foreach (var floor in _zones)
                {
                    if (floor.isFloorLevel(location))
                        return floor;
                }
            }       
            
            return null;
        }

        /// <summary>
        /// Returns the index of the first floor that has a door keyed by levelId, or 0 when none
        /// does, which matches the result for the first floor.
        /// </summary>
        public int getFloorIndexByLevel(int levelId)
        {
	        for (int i = 0; i < _zones.Count; i++)
	        {
		        if(_zones[i].doors.ContainsKey(levelId))
		        {
			        return _zones.IndexOf(_zones[i]);
		        }
	        }
	        return 0;
        }

        /// <summary>
        /// If the player already stands at the door, onMove runs at once, or needOpenLevel is
        /// reset. Otherwise onMove is queued in _onGoToLevel and the move goes through
        /// onFloorClick. A teleport that leaves DOWN_ON_STAIR skips the walk and starts the descent
        /// with the target stored directly.
        /// </summary>
        public void gotoLevel(TLocation location, Action onMove = null)
        {
            if (_nextMoveType != NextMoveType.WAIT)
                return;

            var locationFloor = getFloorByLevel(location);
            teleportationPlayer(locationFloor.id);
            var locationPosition = locationFloor.getDoorPositionByLocationId(location.id);
            if (_nextMoveType == NextMoveType.WAIT)
            {
                if (locationPosition == _player.currentPosition.x && _currentFloor.id == locationFloor.id)
                {
                    if (onMove != null && needOpenLevel)
                    {
                        onMove();
                    }
                    else
					{
						needOpenLevel = true;
					}
                }
                else
                {
                    _onGoToLevel = onMove;
                    var f = getFloorByLevel(location);
                    onFloorClick(f.id, locationPosition);
                }
            }
            else if (_nextMoveType == NextMoveType.DOWN_ON_STAIR)
            {
                _finishX = locationPosition;
                _finishFloorID = getFloorByLevel(location).id;
                _onGoToLevel = onMove;
                useStair();
            }
        }
        
        /// <summary>
        /// Climbing past the top floor leaves no floor: the player gets id -1 in WAIT and the
        /// navigator is sent to the finish floor. Otherwise the player is placed at the stairs on
        /// the new floor and either walks to _finishX, clearing the target, or heads to the next
        /// stair.
        /// </summary>
        private void stairOut()
        {
            var nextX = _currentFloor.stairsPos.x;
            _currentFloor.stopStair();

            switch (_nextMoveType)
            {
                case NextMoveType.STAIR_OUT_UP_FLOOR:
                    _currentFloor = getFloorById(_currentFloor.id + 1);
                    break;
            }

            if (_currentFloor == null)
            {
                _nextMoveType = NextMoveType.WAIT;
                WindowModelHelper.safeCall(OnChanged, field_setPointerVisability, null, false);
                _player.currentFloorID = -1;
                
                _mapNavigator.onClickGoToFloor(_finishFloorID);
                return;
            }


            _player.currentPosition = new Vector3(nextX, _currentFloor.floorYPos);
            _player.currentFloorID = _currentFloor.id;
            if (_finishFloorID != -1)
            {
                if (_finishFloorID == _currentFloor.id)
                {
                    _player.currentPosition = new Vector3(_player.currentPosition.x,_currentFloor.floorYPos);
                    goToFloorPosition(_finishX, true);
                    _finishFloorID = -1;
                }
                else
                {
                    // Passing the floor below makes goToStair choose DOWN; passing the current id
                    // makes it choose UP.
                    goToStair(_finishFloorID < _currentFloor.id ? _currentFloor.id - 1 : _currentFloor.id);
                }
            }
        }

        /// <summary>
        /// In floor events, oldVal is the floor id and newVal the click position.
        /// </summary>
        private void onInnerObjectsClicked(String field, object oldVal, object newVal)
        {
            switch (field)
            {
                case "OnClickFloor":
                {
                    var value = (Vector3)newVal;
                    var id = (int)oldVal;
                    onFloorClick(id, value.x);

                    break;
                }
                case "OnClickEscalator":
                {
                    var value = (Vector3)newVal;
                    var currentID = (int)oldVal;
                    // An escalator on floor n leads to n + 1 for a player on or below n, and to n
                    // otherwise. Example: player on 3 with an escalator on 3 targets 4; player on
                    // 5 with an escalator on 3 targets 3.
                    var id = _player.currentFloorID <= currentID ? currentID + 1 : currentID;
                    
                    onFloorClick(id, value.x);
                    break;
                }
            }
        }

        private void setPointer(int id, float x)
        {
            WindowModelHelper.safeCall(OnChanged, field_setPointerPosition, id, x);
        }

        /// <summary>
        /// Jumps to getNeighboringFloorID for moves of more than two floors or when there is no
        /// current floor, hiding the player meanwhile. A target above the jump floor starts
        /// mid-stair. A target in the top two floors below the player starts at the top of the
        /// stairs in DOWN_ON_STAIR. Otherwise the player stands mid-stair at the top of the floor,
        /// or at x 0 with the floor offset when no floor has id teleportTo - 1. Example with floors
        /// 1..10: player on 8 clicking floor 2 jumps to floor 4, last case.
        /// </summary>
        private void teleportationPlayer(int floorID)
        {
            var teleportTo = -1;
            if (_currentFloor == null || Math.Abs(floorID - _currentFloor.id) > 2)
            {
                teleportTo = getNeighboringFloorID(floorID);
                _currentFloor = getFloorById(teleportTo);

                _player.isAvailable = false;

                if (floorID > teleportTo)
                {//to high
                    var newPos = _player.currentPosition;
                    newPos.x = _currentFloor.stairsPos.x + _currentFloor.stairWidth / 2f;
                    newPos.y = _currentFloor.stairsPos.y;

                    _player.updatePostion(newPos);
                }
                else if(floorID >= _floorsTo - 1 && floorID < _player.currentFloorID)
                {// to low
                    var newPos = _player.currentPosition;
                    newPos.x = _currentFloor.stairsPos.x;
                    newPos.y = _currentFloor.floorYPos + _currentFloor.floorHeight;

                    _player.updatePostion(newPos);
                    _nextMoveType = NextMoveType.DOWN_ON_STAIR;
                }
                else
                {
                    var upFloor = getFloorById(teleportTo - 1);

                    Vector3 newPos = _player.currentPosition;

                    if (upFloor != null)
                    {
                        newPos.x = _currentFloor.stairsPos.x + _currentFloor.stairWidth / 2f;
                        newPos.y = _currentFloor.floorYPos + _currentFloor.floorHeight;
                    }
                    else
                    {
                        newPos.x = 0f;
                        newPos.y = TPlayer.PLAYER_FLOOR_OFFSET;
                    }

                    _player.updatePostion(newPos);
                }

                _player.currentFloorID = _currentFloor.id;
                _player.isAvailable = true;
            }
        }

        /// <summary>
        /// Id of the last active floor in list order, or -1 when none is active.
        /// </summary>
        public int getLastFloorId()
        {
            var result = -1;

            for (var i = 0; i < _zones.Count; i++)
            {
                if (_zones[i] != null && _zones[i].isActive)
                {
                    result = _zones[i].id;
                }
            }

            return result;
        }
    }
}
