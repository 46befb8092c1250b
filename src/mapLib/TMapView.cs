/*
 * Unity component that draws one map page. connect creates a floor view for each floor of the map,
 * binds each view to its floor model, hands doors their locations, gives chef views their
 * character models, places the player and raises OnMapLoaded with the floor to focus. It also
 * moves a pointer object on player-zone and player events. The static instance is set in Awake and
 * cleared in OnDestroy, which is how the navigator reaches the live view to rewire doors.
 */
using System;
using System.Collections.Generic;
using app;
using Engine;
using kitchenLib;
using Models;
using UnityEngine;
using utils;
using Zenject;

namespace mapLib
{
    public class TMapView : MonoBehaviour, IObservable
    {
        [Inject] private TPlayer playerData;
        [Inject] private readonly IUnlocksAll _unlocksAll;
        [Inject] private readonly TMapNavigator _mapNavigator;
        [Inject] private readonly DiContainer _container;
        [Inject] private readonly IMUser _user;
        
        public static TMapView instance;

        public const string field_OnMapLoaded = "OnMapLoaded";
        public Action<string, object, object> OnChanged { get; set; }

        public List<Door> doors;
        public List<TFloorView> floors;
        public GameObject player;
        public GameObject pointer;

        [SerializeField] private TFloorView _floorPrefab;
        
        private List<ChefInMap> _chefsInMap;
        private TMap _map;
        private TPlayerView _player;
        
        void Start()
        {
            var newPosition = transform.localPosition;
            newPosition.x = 0;
            transform.localPosition = newPosition;
        }

        public void FocusOnFloorById(int floorId)
        {
            _mapNavigator.showFloor(floorId);
        }

        private void createFloors()
        {
            // The binding is added once per container; being transient, each Resolve below creates
            // a new copy of the prefab.
            if (!_container.HasBinding<TFloorView>())
            {
                _container.Bind<TFloorView>()
                    .FromComponentInNewPrefab(_floorPrefab)
                    .AsTransient();
            }
            
            floors = new List<TFloorView>();
            // The floor range is inclusive, e.g. floorsFrom 5 and floorsTo 9 give 5 floors;
            // int.Parse throws if either attribute is not a number.
            int height = int.Parse(_map.mapXML.attrAsString("floorsTo")) -
                         int.Parse(_map.mapXML.attrAsString("floorsFrom")) + 1;
            
            for (int i = 0; i < height; i++)
            {
                TFloorView floorView = _container.Resolve<TFloorView>();
                floorView.transform.SetParent(transform);
                floorView.transform.localScale = Vector3.one;
                // Each new floor goes before the earlier ones in the hierarchy, while the floors
                // list keeps creation order.
                floorView.transform.SetAsFirstSibling();
                floors.Add(floorView);
            }
        }

        public void connect( TMap map )
        {
            _map = map;

            _map.playerZone.OnChanged += onPlayerZoneChanged;

            createFloors();

            _player = gameObject.transform.GetComponentInChildren<TPlayerView>();
            _player.connect(playerData);
            playerData.OnChanged += onPlayerVisability;
            int regularLevelCount = 0;
            int bonusLevelCount = 0;
            
            doors = new List<Door>();
            _chefsInMap = new List<ChefInMap>();
            
            for (int i = 0; i < floors.Count; i++)
            {
                // Floor i gets the zone's floor at index i, and doors are collected floor by
                // floor.
                floors[i].init(map.playerZone.getFloorByIndex(i), _container.Resolve<ILibrary>());
                doors.AddRange(floors[i].doors);
            }

            TSounds sounds = _container.Resolve<TSounds>();
            // Separate counters give bonus doors the shared bonus locations in order and regular
            // doors the map's locations in order, so door order must match location order.
            for (int i = 0; i < doors.Count; i++)
            {
                Door door = doors[i];
                if (door.isBonus)
                {
                    door.connect(TMap.bonusLevel[bonusLevelCount], _container.Resolve<ILibrary>(), sounds);
                    bonusLevelCount++;
                }
                else
                {
                    door.connect(map.locations[regularLevelCount], _container.Resolve<ILibrary>(), sounds);
                    regularLevelCount++;
                }
            }

            for (int i = 0; i < floors.Count; i++)
            {
                floors[i].connect(i);

                ChefInMap chief = floors[i].GetChief();
                if (chief != null)
                {
                    _chefsInMap.Add(chief);
                }
            }
            
            InitChiefHelpCharacters();
            
            int lastPlayedLevelId = app.Game.instance.user.lastPlayedLevelId;
            int newFloor = 0;
            // A last played level is used once and then reset to -1, so the next connect falls
            // back to the highest open level.
            if (lastPlayedLevelId != -1)
            {
                //ID locs
                newFloor = _map.playerZone.getFloorIndexByLevel(lastPlayedLevelId);
                _map.playerZone.setStartPlayerPosition(_map.playerZone.getLocationById(lastPlayedLevelId));
                app.Game.instance.user.lastPlayedLevelId = -1;
            }
            else
            {
                // jump to level logic
                _map.playerZone.setStartPlayerPosition(getMapStartLocation());
                newFloor = getActiveFloorIndex();
                // The player is hidden unless at least one floor is active.
                _player.gameObject.SetActive(CheckForLevelActive());
            }

            OnChanged.safeCall(field_OnMapLoaded, null, newFloor);
        }

        private TLocation getMapStartLocation()
        {
            TLocation location = null;
            // With locFrom 10 and locTo 19, maxOpenLevelId 25 gives the last location, 5 the first
            // and 14 the location with id 14.
            if (_user.maxOpenLevelId >= _map.locTo)
            {
                location = _map.locations[_map.locations.Count - 1];
            }
            else if (_user.maxOpenLevelId < _map.locFrom)
            {
                location = _map.locations[0];
            }
            else
            {
                location = _map.locations.Find(x => x.id == _user.maxOpenLevelId);
            }
            
            return location;
        }

        private bool CheckForLevelActive()
        {
            for (int i = 0; i < floors.Count; i++)
            {
                if (floors[i].IsActive)
                {
                    return true;
                }
            }

            return false;
        }

        private void InitChiefHelpCharacters()
        {
            for (int i = 0; i < _chefsInMap.Count; i++)
            {
                // Picks the character whose id matches the chef view and that is not free; null is
                // passed on when none matches.
                MCharacter character = TMap.characters.Find(m => !m.IsFree && m.id == _chefsInMap[i].ID);
                _chefsInMap[i].SetModel(character);
            }
        }

        int getActiveFloorIndex(){
            return getActiveFloorIndexById(_map.playerZone.playerFloorID);
        }

        private void onPlayerZoneChanged( string field, object prevVal, object val )
        {
            switch( field ){
                case "setPointerPosition":{
                        // For this event the old value carries the floor id and the new value the
                        // x position.
                        setPointer( (int)prevVal, (float)val ); 
                        break;
                }
                case "setPointerVisability":{
                        pointer.SetActive( (bool)val ); 
                        break;
                }
            }
        }

        void onPlayerVisability( string field, object prevVal, object val )
        {
            switch( field ){
                case TPlayer.field_OnChangeVisibility:{
                    pointer.SetActive( (bool)val ); 
                    break;
                }
            }
        }

        private void setPointer( int floorId, float xPosition )
        {
            // Does nothing when there is no pointer or no floor with that id.
            if( pointer == null || getFloorById( floorId ) == null )
                return;

            pointer.SetActive( true );
            float x = xPosition;
            float y = getFloorById( floorId ).floorYPos;
            pointer.transform.localPosition = new Vector2( x, y );
        }

        /// <summary>
        /// Returns the index of the floor view whose floor model has this id, or 0 when none
        /// matches.
        /// </summary>
        public int getActiveFloorIndexById( int id = -1 ){
            foreach( TFloorView floorView in floors ){
                if( id == ((floorView.getSource( TFloor.NAME ) as TFloor).id) ){
                    return floorView.index;
                }
            }
            return 0;
        }

        public TFloor getFloorById( int id = -1 )
        {
            foreach( TFloorView floorView in floors ){
                TFloor floor = floorView.getSource( TFloor.NAME ) as TFloor;
                if( id == (floor.id) ){
                    return floor;
                }
            }
            return null;
        }

        void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            // Removes the handlers added in connect, so connect must have run before the view is
            // destroyed.
            playerData.OnChanged -= onPlayerVisability; 
            _map.playerZone.OnChanged -= onPlayerZoneChanged;

            instance = null;
        }
    }
    
}
