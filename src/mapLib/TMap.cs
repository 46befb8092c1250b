/*
 * Builds and drives one map page. On injection it loads its map XML by id, creates a location for
 * every level id in the page's locationsfrom to locationsto range, picks the level the player
 * should stand on and hands the page to its player zone. The navigation methods choose a target
 * location, center the navigator on it, move the player zone there and may start a game
 * afterwards. Character models for the page's help ids go into a static list shared by all maps,
 * so an existing entry is updated rather than duplicated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Engine;
using kitchenLib;
using Models;
using utils;
using Xmls;
using Zenject;

namespace mapLib
{
    public class TMap
    {
        [Inject] private readonly IUIManager _uiManager;
        [Inject] private readonly tutorialLib.Tutorial _tutorial;
        [Inject] private readonly GameXmlWrapper _gameXml;
        [Inject] private readonly TLocationFactory _locationFactory;
        [Inject] private readonly IMUser _user;
        [Inject] private readonly TMapNavigator _mapNavigator;
        
        /// <summary>
        /// Shared by every map; door views take bonus locations from this list in order, one per
        /// bonus door.
        /// </summary>
        public static List<TLocation> bonusLevel;

        /// <summary>
        /// When zero or above, show puts the player on this level as long as it is not past the
        /// user's highest open level; -1 turns this off.
        /// </summary>
        public static int startLevel = -1;
        
        public readonly int id;
        public int kitchenID;
        
        public TPlayerZonesController playerZone;
        public List<TLocation> locations;
        public XmlNode mapXML;
        XmlNode _chiefsHelp;
        
        //CENTER TO CURRENT LEVEL IN PAGE
        int _currentLevel = -1;
        /// <summary>
        /// Stays -1 until show finds the level the player should stand on.
        /// </summary>
        public int currentLevel { get { return _currentLevel; } }
        
        /// <summary>
        /// Static, so characters built by one map are reused and refreshed by every later map.
        /// </summary>
        public static readonly List<MCharacter> characters = new List<MCharacter>();

        public TMap(int mapId, TPlayerZonesController playerZone)
        {
            id = mapId;
            this.playerZone = playerZone;
        }

        /// <summary>
        /// Order matters: show reads locationsfrom and locationsto from mapXML, so the XML must be
        /// loaded first.
        /// </summary>
        [Inject]
        public void init()
        {
            mapXML = _gameXml.getMapById(id);
            _chiefsHelp = _gameXml["chiefshelp"];
           
            kitchenID = mapXML.attrAsInt("kitchenID");
            
            show(true);
            
            createCharacters();
        }

        public void GoToFirstUncompletedLevel()
        {
            // First throws when every regular location is already completed.
            var location = locations.First(x => !x.isCompleted && !x.isBonusLevel);
            _mapNavigator.centerOnLevel(location);
            // The game is only started from the move callback, after the player has reached the
            // level, unlike the replay and next-level paths, which call onMoveComplete at once.
            playerZone.gotoLevel(location, () =>
            {
                onMoveComplete(location);
            });
        }

        public void GoToReplayLevel()
        {
            // Picks the first regular level won once or twice, so its winCount is 1 or 2.
            var location = locations.Find(x => x.location.winCount > 0 && x.location.winCount < 3 && !x.isBonusLevel);
            if (location == null)
                return;
            _mapNavigator.centerOnLevel(location);
            playerZone.gotoLevel(location, null);
            onMoveComplete(location);
        }

        public void GoToNextLevel()
        {
            var location = locations.Find( x => !x.isPlayed && !x.isBonusLevel);
            if (location == null)
                return;
            _mapNavigator.centerOnLevel(location);
            playerZone.gotoLevel(location, null);
            onMoveComplete(location);
        }

        void onMoveComplete(TLocation location)
        {
            // A game starts only when exactly one UI window is open, no tutorial is showing and no
            // kitchen exists yet.
            if (_uiManager.openCount == 1 && !_tutorial.Visible && TKitchen.instance == null)
            {
                app.Game.instance.startGame(this, location);
            }
        }
        
        public void UpdateCharacterStates()
        {
            // Split keeps empty entries, such as the one after a trailing comma, so they are
            // skipped below.
            string[] helps = mapXML["helps"].attrAsString("id").Split(',');

            MCharacter current_help;
            for (int i = 0; i < helps.Length; i++)
            {
                if (helps[i] != "")
                {
                    current_help = characters.Find(c => c.id.ToString() == helps[i]);
                    if (current_help != null)
                        current_help.UpdateLocalState(_user.level);
                }
            }
        }

        private void createCharacters()
        {
            string[] helps = mapXML["helps"].attrAsString("id").Split(',');
            for (int i = 0; i < helps.Length; i++)
            {
                if (helps[i] == "")
                    continue;
                
                // Help ids with no matching node under chiefshelp are ignored.
                XmlNode help = _chiefsHelp.findChild(x => x.attrAsString("id") == helps[i]);
                if (help != null)
                {
                    MCharacter character = characters.Find(c => c.id.ToString() == helps[i]);
                    if (character == null)
                    {
                        character = new MCharacter(help);
                        characters.Add(character);
                    }
                    else
                        character.updateXML(help);
                }
            }
        }

        public void show(bool updatePlayer = false)
        {
            // Frees the locations of the previous show before the list is rebuilt.
            clear();
            locations = new List<TLocation>();
            locFrom = mapXML.attrAsInt("locationsfrom");
            locTo = mapXML.attrAsInt("locationsto");
            // True when the user's highest open level is the first one past this page, e.g. locTo
            // 19 and maxOpenLevelId 20; the player then stands on level 19, the page's last level.
            bool toBigLevel = _user.maxOpenLevelId == locTo + 1;

            for (int i = locFrom; i <= locTo; i++)
            {
                TLocation location = _locationFactory.Create(this, i, false);
                locations.Add(location);
                if (((location.id == _user.maxOpenLevelId || (toBigLevel && location.id == (_user.maxOpenLevelId - 1))) && updatePlayer && _currentLevel != location.id) ||
                    (startLevel >= 0 && location.id == startLevel && startLevel <= _user.maxOpenLevelId))
                {
                    // With startLevel set, a later match only replaces a lower current level. For
                    // example, if level 12 matches first and startLevel 15 matches later, the
                    // current level ends at 15.
                    if ((startLevel < 0 || _currentLevel < startLevel))
                        _currentLevel = location.id;
                    // The first map that finds the player's level becomes the navigator's default
                    // page.
                    if (_mapNavigator.defaultPage == -1)
                        _mapNavigator.defaultPage = id;
                }
            }

            if (_mapNavigator.defaultPage != -1)
                _mapNavigator.showPage(id);
            
            // The player zone is initialised once and only refreshed on later calls.
            if (playerZone.isInit)
            {
                playerZone.updateState(updatePlayer);
                return;
            }

            playerZone.init(this);
        }

        public void clear()
        {
            // locations is null before the first show.
            int count = locations != null ? locations.Count : 0;
            for (int i = 0; i < count; ++i)
            {
                locations[i].free();
            }
        }

        public TLocation getLevel(int id)
        {
            return locations.Find(x => x.id == id);
        }

        public int UnlockKeyPrice {
            get { return mapXML.attrAsInt("keyPrice"); }
        }
        
        public int locFrom { get; private set; }
        public int locTo { get; private set; }

        /// <summary>
        /// Counts locations with more than two stars, e.g. stars 3, 2 and 3 give 2 keys.
        /// </summary>
        public int getEarnedKeys
        {
            get
            {
                int count = locations != null ? locations.Count : 0;
                int keys = 0;
                for (int i = 0; i < count; i++)
                    keys += locations[i].getStars() > 2 ? 1 : 0;
                return keys;
            }
        }
    }

    public static class TMapHelper
    {
        /// <summary>
        /// A bonusLevelFrom of -1 means the map has no bonus levels; otherwise the callback runs
        /// for each id from bonusLevelFrom through bonusLevelTo inclusive.
        /// </summary>
        public static void initBonusLevel(XmlNode mapXML, System.Action<int> onBonusLevel)
        {
            int bonusLevelFrom = mapXML.attrAsInt("bonusLevelFrom");
            if (bonusLevelFrom == -1)
                return;
            int bonusLevelTo = mapXML.attrAsInt("bonusLevelTo");

            for (int i = bonusLevelFrom; i <= bonusLevelTo; i++)
            {
                onBonusLevel(i);
            }
        }
    }
}
