/*
 * Turns game change events into music commands. Construct resolves TSounds from the container and
 * subscribes to Game.instance.OnChanged, so Game.instance must already exist when injection runs.
 * The handler switches on the event type string. It uses two flags to avoid restarting kitchen or
 * map music that is already on, and clears both flags when everything is stopped.
 */
using app;
using utils;
using Zenject;

namespace sound
{
    /// <summary>
    /// Controller is responsible for reacting on different states of game and 
    /// calls methods from TSounds.
    /// Also contains set of rules for playing different sounds.
    /// </summary>
    public class SoundController
    {
        private TSounds _tSounds;
        private DiContainer _container;
        private bool _isKitchenMusicPlaing;
        private bool _isMapMusicPlaing;

        [Inject]
        public void Construct(DiContainer container)
        {
            _container = container;
            _tSounds = _container.Resolve<TSounds>();
            var game = Game.instance;
            game.OnChanged += onGameChangeEventHandler;
        }

        private void onGameChangeEventHandler(string eType, object data, object arg3)
        {
            var level = Game.instance.user.level + 1;

            // The computed level is below 1 only when user.level is negative, and the code treats
            // that case as the tutorial.
            var isTutorialLevel = level < 1;

            var soundDataVO = data as SoundVO;

            switch (eType)
            {
                // In the tutorial, kitchen music starts once and later starts are ignored. Outside
                // the tutorial the kitchen flag stays false, so a following
                // MAP_NAVIGATOR_SHOW_PAGE can still start map music.
                case "INGAME_START":
                    if (isTutorialLevel && !_isKitchenMusicPlaing)
                    {
                        _isKitchenMusicPlaing = true;
                        _tSounds.playKitchenMusic(level);
                    }
                    else if(isTutorialLevel) return;
                    else
                    {
                        _isMapMusicPlaing = false;
                        _tSounds.playKitchenMusic(level); 
                    }
                    break;
                case "MAP_NAVIGATOR_SHOW_PAGE":
                    if (_isKitchenMusicPlaing || _isMapMusicPlaing) return;
                    _isMapMusicPlaing = true;
                    // data must be a boxed int page number here; any other object makes this cast
                    // throw.
                    _tSounds.playMapMusic((int) data);
                    break;
                case "STOP_ALL_SOUNDS":
                    // soundDataVO is read only when the first two conditions hold, so a payload
                    // that is not a SoundVO matters only while tutorial kitchen music is playing.
                    if (isTutorialLevel && _isKitchenMusicPlaing && !soundDataVO.lose) return;
                    _tSounds.stopAllSounds();
                    _isMapMusicPlaing = _isKitchenMusicPlaing = false;
                    break;
                case "EXIT_TRAINING_MODE":
                case "INGAME_END":
                    if (_isMapMusicPlaing) return;
                    _isKitchenMusicPlaing = false;
                    _tSounds.stopAllSounds();
                    _isMapMusicPlaing = true;
                    // Map music here is picked by the level, not by a map page.
                    _tSounds.playMapMusic(level);
                    break;
                case "RETRY_RECIPE":
                    break;
			}
        }
    }
}
