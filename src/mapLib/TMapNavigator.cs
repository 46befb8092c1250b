/*
 * Owns the map pages and tracks the current one, raising OnChanged events for map switches and
 * floor scrolls that views react to. init builds one map per map XML node, builds a table from
 * global floor index to map id, selects the current map and announces the page to show. A floor
 * request either scrolls within the current map or switches maps and keeps the target floor in
 * goToFloor. The user and game change events are filtered by openUnlock, which redraws the maps
 * holding the current level, rewires door views and refreshes unlocks and star keys.
 */
using app;
using Engine;
using kitchenLib;
using LitJson;
using Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using utils;
using Xmls;
using Zenject;

namespace mapLib
{
    public class TMapNavigator : IObservable
    {
        /// <summary>
        /// Event names sent through OnChanged.
        /// </summary>
        public const string field_centerLevel = "centerLevel";
        public const string field_currentMapId = "currentMapId";
        public const string field_scrollMapToFloor = "scrollMapToFloor";

        public List<TMap> maps = new List<TMap>();
        //is used to show default page on Build screen
        public int defaultPage = -1;

        private readonly GameXmlWrapper _gameXml;
        private readonly IMUser _user;
        private readonly TMapFactory _mapFactory;
        private readonly ILog _log;
        private readonly IUnlocksAll _unlocks;
        private int _currentPage;

        /// <summary>
        /// Target floor stored when onClickGoToFloor has to switch maps; -1 until then.
        /// </summary>
        private int _goToFloor = -1;
        private ChefInMap _availableCharacter;

        public readonly int pageCount;

        /// <summary>
        /// Maps a global floor index to the id of the map that holds it.
        /// </summary>
        private List<int> _floorsMapIds = new List<int>();

        public Action<string, object, object> OnChanged { get; set; }

        public int currentMapId { get; set; }

        public TMap currentMap
        {
            // Indexes the list by id, which holds because initMaps creates the maps in id order
            // from 0.
            get { return maps[currentMapId]; }
        }

        public int maxEnabledMap
        {
            get
            {
                // One past the unlock count, capped at the last page; e.g. pageCount 4 and
                // unlockCount 5 give 3.
                return Mathf.Min(_user.unlockCount + 1, pageCount - 1);
            }
        }

        public int goToFloor
        {
            get { return _goToFloor; }
        }

        public TMapNavigator(int pageCount, GameXmlWrapper gameXml, IMUser user, TMapFactory mapFactory, ILog log, IUnlocksAll unlocks)
        {
            this.pageCount = pageCount;
            _gameXml = gameXml;
            _user = user;
            _mapFactory = mapFactory;
            _log = log;
            _unlocks = unlocks;

            // Both sources are routed through openUnlock, which acts only on its two event names.
            user.OnChanged += openUnlock;
            app.Game.instance.OnChanged += openUnlock;
        }

        private void initMaps()
        {
            // Frees the locations of the old maps before the list is replaced.
            foreach (var mapUI in maps)
            {
                mapUI.clear();
            }
            
            maps = new List<TMap>();
            List<XmlNode> gameMaps = _gameXml.getAllMaps();
            for (int i = 0; i < gameMaps.Count; i++)
            {
                if (!maps.Exists(x => x.id == i))
                {
                    var mapUI = _mapFactory.Create(i);
                    maps.Add(mapUI);
                }
            }
        }

        public void reset()
        {
            currentMapId = 0;
        }

        public bool isLastMap
        {
            get
            {
                return currentMapId == (pageCount - 1);
            }
        }

        void openUnlock(string type, object arg2, object arg3)
        {
            if (type == "openUnlock" || type == "updateMapsLocations")
                updateMapsLocations((bool)arg2, (bool)arg3);
        }

        [Inject]
        public void init()
        {
            // Maps must exist before initCurrentMap, since updateStarsKeys reads the map list.
            initMaps();
            initFloors();

            initCurrentMap(currentMapId);

            // defaultPage is set by a map's show while the maps are being created, when that map
            // holds the player's level.
            show(defaultPage >= 0 ? defaultPage : currentMapId);
        }

        private void initCurrentMap(int mapId)
        {
            int prevMap = currentMapId;
            currentMapId = mapId;
            updateStarsKeys();
            OnChanged.safeCall(field_currentMapId, prevMap, currentMapId);
        }

        private void updateStarsKeys()
        {
            // Star keys come from the map at the last unlocked build id.
            _user.starKeys = maps[getLastUnlockedBuildId()].getEarnedKeys;
        }

        public int getLastUnlockedBuildId()
        {
            // Counts the floors of the last unlocks entry whose value is 1, stored either as a
            // string or as an int.
            int id = 0;
            int totalRooms = _user.unlocks.Length;
            IDictionary room = _user.unlocks[totalRooms - 1];
            foreach (string prefab in room.Keys)
            {
                IList floors = (IList)room[prefab];
                for (int floorsId = 0; floorsId < floors.Count; floorsId++)
                {
                    JsonData floor = _user.unlocks[totalRooms - 1][prefab][floorsId];
                    if (floor.IsString)
                    {
                        if ((string) floor == "1")
                        {
                            id = id + 1;
                        }
                    }
                    else
                    {
                        if ((int) floor == 1)
                        {
                            id = id + 1;
                        }
                    }
                    
                }
            }

            // With exactly three such floors the next build id, unlocks.Length, is returned;
            // otherwise the last one. For example, with two entries and three floors set the
            // result is 2, otherwise 1.
            if (id != 3)
            {
                return Mathf.Abs(_user.unlocks.Length - 1);
            }

            return _user.unlocks.Length;
        }

        private int getCurrentMapId()
        {
            // Returns the id of the map just before the first null entry, the current map's id if
            // the first entry is null, and 0 if no entry is null.
            for (int i = 0; i < maps.Count; i++)
            {
                if (maps[i] == null)
                {
                    if (i != 0)
                        return maps[i - 1].id;
                    return currentMap.id;
                }
            }

            return 0;
        }

        private void initFloors()
        {
            XmlNode mapsXml = _gameXml["maps"];
            _floorsMapIds.Clear();
                // Adds one entry per floor in each page's floorsFrom to floorsTo range, so pages
                // with floors 0 to 4 and 5 to 9 give five 0s followed by five 1s. A list index
                // equals a global floor only if the ranges run on from 0 without gaps.
                for (int i = 0; i < pageCount; i++)
                {
                    XmlNode map = mapsXml.findChild(x => x.attrAsInt("id") == i);
                    int floorsFrom = map.attrAsInt("floorsFrom");
                    int floorsTo = map.attrAsInt("floorsTo");
                    for (int floor = floorsFrom; floor <= floorsTo; floor++)
                    {
                        _floorsMapIds.Add(i);
                    }
                }
        }

        public void onClickGoToFloor(int globalFloor, int localFloor = -1)
        {
            //map id 
            int mapId = _floorsMapIds.Count > globalFloor ? _floorsMapIds[globalFloor] : -1;
            if (mapId != -1)
            {
                if (currentMap.id == mapId)
                {
                    
                    if (localFloor != -1)
                    {
                        // Converts a global floor to a local one by subtracting the map's first
                        // floor, e.g. global 7 with floorsFrom 5 gives 2.
                        int floor = globalFloor >= localFloor ? globalFloor - localFloor : globalFloor;
                        showLocalFloor(floor);
                    }
                    else
                        showFloor(globalFloor);
                }
                else
                {
                    // The target floor is kept for the other map's view to scroll to once the map
                    // switch below is announced.
                    _goToFloor = globalFloor > localFloor ? globalFloor - localFloor : globalFloor;
                    initCurrentMap(mapId);
                }

                _log.log("show map" + mapId + " and floor " + globalFloor);
            }
        }

        public void showFloor(int id)//global id
        {
            // The event carries the floor id as its new value and null as its old one, the same
            // shape showLocalFloor sends.
            OnChanged.safeCall(field_scrollMapToFloor, null, id);
        }

        void showLocalFloor(int id)//local id
        {
            OnChanged.safeCall(field_scrollMapToFloor, null, id);
        }

        public void centerOnLevel(TLocation loc)
        {
            TFloor floor = currentMap.playerZone.getFloorByLevel(loc);
            int floorId = 0;
            // A level with no floor falls back to floor 0.
            if (floor != null) floorId = floor.id;
            // Passing the zone's first floor makes onClickGoToFloor convert the id to a local
            // floor.
            onClickGoToFloor(floorId, currentMap.playerZone.floorsFrom);
        }

        /// <summary>
        /// by player id
        /// </summary>
        public int getShowedFloorID()
        {
            if (currentMap == null)
                return 0;
            
            return currentMap.playerZone == null ? 0 : currentMap.playerZone.playerFloorID;
        }

        public void activeFloor()
        {
            onClickGoToFloor(currentMap.playerZone.playerFloorID, currentMap.playerZone.floorsFrom);
        }

        public void showPage(int page)
        {
            this.show(page);
        }

        private void show(int page)
        {
            _currentPage = page;
            // Announced on the game's OnChanged, not on the navigator's own event.
            app.Game.instance.OnChanged.safeCall("MAP_NAVIGATOR_SHOW_PAGE", page, null);
        }

        public void updateMapsLocations(bool updatePlayer = false, bool tweenForward = false)
        {
            for (int i = 0; i < maps.Count; i++)
            {
                TMap map = maps[i];
                // Only maps that contain the user's current level are redrawn.
                if (map.getLevel(app.Game.instance.user.currentLevelId) != null)
                {
                    map.show(updatePlayer);
                    updateDoorsData(map);
                }
            }

            setPointerPosition(updatePlayer);
            currentMap.UpdateCharacterStates();
            _unlocks.updateUnlocks(app.Game.instance.user.maxOpenLevelId);
            app.Game.instance.OnChanged.safeCall("MAP_NAVIGATOR_SHOW_PAGE", _currentPage, null);
            updateStarsKeys();
            
            // A won kitchen session updates the completed task list once; progress is then cleared
            // so the next update does not repeat it.
            if (TKitchen.progress != null && TKitchen.progress.levelWin)
            {
                app.Game.instance.user.updateCompletedTaskList();
            }
            TKitchen.progress = null;
        }

        void updateDoorsData(TMap map)
        {
            //temporal decision for prepare.xml case
            if (TMapView.instance == null)
                return;
            
            // Doors are walked in the same order TMapView.connect used, so bonus doors take the
            // shared bonus list and the others take map locations by position.
            List<Door> doors = TMapView.instance.doors;
            int numberOfRegularLevel = 0;
            int numberOfBonusLevel = 0;
            
            for (int i = 0; i < doors.Count; i++)
            {
                Door door = doors[i];
                if (door.isBonus)
                {
                    door.reconnect(TMap.bonusLevel[numberOfBonusLevel]);
                    numberOfBonusLevel++;
                }
                else
                {
                    door.reconnect(map.locations[numberOfRegularLevel]);
                    numberOfRegularLevel++;
                }
            }
            
            List<TFloorView> floors = TMapView.instance.floors;
            for (int i = 0; i < floors.Count; i++)
            {
                floors[i].connect(i);             
            }
        }

        public void activateCharacterGift()
        {
            if (_availableCharacter != null)
            {
                _availableCharacter.activateGiftAnimation();
            }
        }

        void setPointerPosition(bool needCenterOnPlayer)
        {
        }

        public ChefInMap availableCharacter
        {
            get
            {
                return _availableCharacter;
            }
            set
            {
                _availableCharacter = value;
            }
        }
        
        /// <summary>
        /// The last map in the list whose player zone reports a floor other than -1 wins. The
        /// result packs that floor id and the map's floorsFrom into a Vector2.
        /// </summary>
        public Vector2 getLastOpenedFloorId()
        {
            int playerFloorId = 0;
            int floorsFrom = 0;
            
            XmlNode mapsXml = _gameXml["maps"];
            for (int i = 0; i < this.maps.Count; i++)
            {
                if (this.maps[i] != null)
                {
                    if (this.maps[i].playerZone.getLastFloorId() != -1)
                    {
                        playerFloorId = this.maps[i].playerZone.getLastFloorId();
                        floorsFrom = mapsXml.findChild(x => x.attrAsInt("id") == i).attrAsInt("floorsFrom");
                    }
                }              
                  
            }
            return new Vector2(playerFloorId, floorsFrom);
        }
    }
}
