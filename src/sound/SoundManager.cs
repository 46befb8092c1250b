/*
 * Plays sound effects and background music on a pool of AudioSource components attached to this
 * object. Awake builds the pool, reserves the first two sources for music and ambience, and loads
 * three JSON configs that map ids to resource paths. Effects are looked up by name and given
 * either a free source or one already playing the same effect, then started through a coroutine
 * that can repeat them. _playingSounds links names to sources and is pruned of finished entries
 * before each play. Music uses the looping first source and picks its track from an integer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace sound
{
    public class SoundManager : MonoBehaviour, ISoundManager
    {
        [Inject] private readonly IResourceManager _resourceManager;

        private const string SOUNDS_CONFIG_PATH = ("config/soundConfig.json");
        private const string MAP_MUSIC_CONFIG_PATH = ("config/mapMusicConfig.json");
        private const string KITCHEN_MUSIC_CONFIG_PATH = ("config/kitchenMusicConfig.json");

        /// <summary>
        /// This is only the initial pool size: PlayAnySound adds a source whenever none can take a
        /// new sound, so the pool can grow past this.
        /// </summary>
        private const int MAX_PLAYING_SOUNDS = 12;

        private Dictionary<string, string> _sounds;
        private Dictionary<string, string> _mapMusic;
        private Dictionary<string, string> _kitchenMusic;
        /// <summary>
        /// Maps each name to the source for sounds started by InitSound. Finished entries are
        /// removed lazily by RemoveAlreadyPlayedSounds, not when playback ends.
        /// </summary>
        private Dictionary<string, AudioSource> _playingSounds;
        private List<AudioSource> _soundsPlayers;
        /// <summary>
        /// Scratch list reused by RemoveAlreadyPlayedSounds and cleared after each use.
        /// </summary>
        private List<string> _soundsToRemove;
        /// <summary>
        /// Holds a coroutine only for sounds played more than once, so that restarting the same
        /// sound can cancel its pending repeats.
        /// </summary>
        private Dictionary<string, Coroutine> _repeatableCoroutines;

        private AudioSource _backgroundMusicPlayer;
        private AudioSource _ambientMusicPlayer;
        /// <summary>
        /// Holds names that PlayAnySound will not interrupt to restart; a name leaves this list
        /// when its sound is pruned as finished.
        /// </summary>
        private List<string> _notStopableSounds;

        private void Awake()
        {
            _soundsToRemove = new List<string>(MAX_PLAYING_SOUNDS);
            _playingSounds = new Dictionary<string, AudioSource>();
            _notStopableSounds = new List<string>();
            _repeatableCoroutines = new Dictionary<string, Coroutine>();

            _soundsPlayers = new List<AudioSource>(MAX_PLAYING_SOUNDS);
            for (int i = 0; i < MAX_PLAYING_SOUNDS; i++)
            {
                AddSoundPlayer();
            }
            // Index 0 is music and index 1 is ambience. Effects use index 2 and up, which is why
            // the loops in ToggleMuteSounds and PlayAnySound start at 2.
            _backgroundMusicPlayer = _soundsPlayers[0];
            _backgroundMusicPlayer.loop = true;
            _ambientMusicPlayer = _soundsPlayers[1];
            _sounds = new Dictionary<string, string>();
            _mapMusic = new Dictionary<string, string>();
            _kitchenMusic = new Dictionary<string, string>();
            var soundsConfig = Utils.loadObjectFromJson<SoundConfig[]>(SOUNDS_CONFIG_PATH, _resourceManager);
            var mapMusicConfig = Utils.loadObjectFromJson<SoundConfig[]>(MAP_MUSIC_CONFIG_PATH, _resourceManager);
            var kitchenMusicConfig = Utils.loadObjectFromJson<SoundConfig[]>(KITCHEN_MUSIC_CONFIG_PATH, _resourceManager);

            var count = soundsConfig.Length;
            for (int i = 0; i < count; i++)
            {
                // Uses indexer assignment, so a duplicate id keeps the resource of its last entry;
                // the two loops below work the same way.
                _sounds[soundsConfig[i].id] = soundsConfig[i].resource;
            }
            count = mapMusicConfig.Length;
            for (int i = 0; i < count; i++)
            {
                _mapMusic[mapMusicConfig[i].id] = mapMusicConfig[i].resource;
            }
            count = kitchenMusicConfig.Length;
            for (int i = 0; i < count; i++)
            {
                _kitchenMusic[kitchenMusicConfig[i].id] = kitchenMusicConfig[i].resource;
            }
        }

        public void ToggleMuteMusic(bool mute)
        {
            _backgroundMusicPlayer.mute = !mute;
            _ambientMusicPlayer.mute = !mute;
        }

        public void ToggleMuteSounds(bool mute)
        {
            for (int i = 2, count = _soundsPlayers.Count; i < count; i++)
            {
                _soundsPlayers[i].mute = !mute;
            }
        }

        private void RemoveAlreadyPlayedSounds()
        {
            // Keys are collected first and removed afterwards, because removing from a Dictionary
            // while enumerating it throws.
            foreach (var sound in _playingSounds)
            {
                if (!sound.Value.isPlaying)
                    _soundsToRemove.Add(sound.Key);
            }
            var countToRemove = _soundsToRemove.Count;
            var removalSoundName = "";
            for (int i = 0; i < countToRemove; i++)
            {
                removalSoundName = _soundsToRemove[i];
                _playingSounds.Remove(removalSoundName);
                if (_notStopableSounds.Contains(removalSoundName))
                {
                    _notStopableSounds.Remove(removalSoundName);
                }
            }
            _soundsToRemove.Clear();
        }

        private bool CheckForSoundAvailability(string soundName, Dictionary<string, string> soundMap)
        {
            return soundMap.ContainsKey(soundName);
        }

        private bool CheckForPlayingSoundAtCurrentTime(string soundName)
        {
            return _playingSounds.ContainsKey(soundName);
        }

        private bool FilterSoundsAndDoCheck(string soundName)
        {
            RemoveAlreadyPlayedSounds();
            return CheckForPlayingSoundAtCurrentTime(soundName);
        }

        public void PlaySound(string soundName, int repeatCount=1, bool isNotStopableSound = false, float volume = 1f)
        {
            RemoveAlreadyPlayedSounds();
            // Names missing from soundConfig.json are ignored silently.
            if (!CheckForSoundAvailability(soundName, _sounds)) return;
            // A count of 0 is treated as a single play; any other value passes through unchanged.
            if (repeatCount == 0)
            {
                repeatCount = 1;
            }
            PlayAnySound(_sounds, soundName, repeatCount, isNotStopableSound, volume);
        }

        public void PlayMapMusic(int currentPage)
        {
            // Both music calls pass a volume of 0.7.
            PlayMusicByInt(_mapMusic, currentPage, 0.7f);
        }

        public void PlayKitchenMusic(int level)
        {
            PlayMusicByInt(_kitchenMusic, level, 0.7f);
        }

        private void PlayMusicByInt(Dictionary<string, string> map, int value, float volume = 1f)
        {
            var valueToString = value.ToString();
            // Returns early when an effect registered under the same numeric string is still
            // playing; music itself is never added to _playingSounds.
            if (FilterSoundsAndDoCheck(valueToString)) return;
            if (!CheckForSoundAvailability(valueToString, map))
            {
                // Unknown values fall back to the key made from the entry count minus one: with 5
                // entries, a value of 12 becomes "4". If no entry has that id, the lookup below
                // throws.
                valueToString = (map.Count - 1).ToString();
            }
            _backgroundMusicPlayer.Stop();
            var soundAudioClip = _resourceManager.load<AudioClip>(map[valueToString]);
            _backgroundMusicPlayer.volume = volume;
            _backgroundMusicPlayer.clip = soundAudioClip;
            // The track is started once through the coroutine; it keeps repeating because of the
            // loop flag set on this source in Awake.
            StartCoroutine(PlaySoundCertainTimes(1, _backgroundMusicPlayer, isMusic: true));
        }

        private void PlayAnySound(Dictionary<string, string> soundMap, string soundName, int repeatCount=1, bool isNotStopableSound=false, float volume = 1f)
        {
            var soundAudioClip = _resourceManager.load<AudioClip>(soundMap[soundName]);
            int count = _soundsPlayers.Count;
            AudioSource audioSource = null;
            // Scans effect sources from index 2. The first idle source wins, even if a later
            // source is playing the same sound.
            for (int i = 2; i < count; i++)
            {
                audioSource = _soundsPlayers[i];
                if (!audioSource.isPlaying)
                {
                    InitSound(isNotStopableSound, audioSource, soundAudioClip, soundName, repeatCount, volume);
                    return;
                }
                // The name is found by matching the clip reference in _playingSounds; an empty
                // string means no registered sound uses this clip.
                var playingSoundName = GetPlayingSoundName(audioSource.clip);
                // A stoppable source already playing this same sound is reused: its pending
                // repeats are cancelled, and the source is stopped, pruned and then restarted.
                if (!_notStopableSounds.Contains(playingSoundName) && playingSoundName == soundName)
                {
                    if (_repeatableCoroutines.ContainsKey(soundName))
                    {
                        StopCoroutine(_repeatableCoroutines[soundName]);
                        _repeatableCoroutines.Remove(soundName);
                    }
                    audioSource.Stop();
                    RemoveAlreadyPlayedSounds();
                    InitSound(isNotStopableSound, audioSource, soundAudioClip, soundName, repeatCount, volume);
                    return;
                }
            }
            // No source was free or restartable, so the pool grows by one source.
            audioSource = AddSoundPlayer();
            InitSound(isNotStopableSound, audioSource, soundAudioClip, soundName, repeatCount, volume);
        }

        /// <summary>
        /// Returns the first registered name whose source holds this clip, so two names that share
        /// one clip resolve to whichever comes first in enumeration.
        /// </summary>
        private string GetPlayingSoundName(AudioClip audioClip)
        {
            string playingSoundName = "";
            foreach (var pair in _playingSounds)
            {
                if (pair.Value.clip == audioClip)
                {
                    playingSoundName = pair.Key;
                    break;
                }
            }
            return playingSoundName;
        }

        private void InitSound(bool isNotStopableSound, AudioSource audioSource, AudioClip audioClip, string soundName, int repeatCount, float volume = 1f)
        {
            if (isNotStopableSound)
            {
                _notStopableSounds.Add(soundName);
            }
            AddSoundToPlayingCollection(audioSource, audioClip, soundName);
            audioSource.volume = volume;
            var coroutine = StartCoroutine(PlaySoundCertainTimes(repeatCount, audioSource));
            // Single plays are not tracked, so only repeated sounds can have their coroutine
            // cancelled in PlayAnySound.
            if (repeatCount > 1)
            {
                _repeatableCoroutines[soundName] = coroutine;
            }
        }

        private AudioSource AddSoundPlayer()
        {
            var player = gameObject.AddComponent<AudioSource>();
            // A new source copies the mute state of source 0; the very first source starts
            // unmuted.
            player.mute = _soundsPlayers.Count > 0 ? _soundsPlayers[0].mute : false;
            _soundsPlayers.Add(player);
            return player;
        }

        private void AddSoundToPlayingCollection(AudioSource audioSource, AudioClip audioClip, string soundName)
        {
            // The first source registered under a name is kept; a second concurrent play of that
            // name on another source does not replace it.
            if (!_playingSounds.ContainsKey(soundName))
            {
                _playingSounds.Add(soundName, audioSource);
            }
            audioSource.clip = audioClip;
        }

        private IEnumerator PlaySoundCertainTimes(int repeatCount, AudioSource audioSource, bool isMusic = false)
        {
            YieldInstruction delay = null;
            // With more than one repeat, each Play waits one clip length: 3 repeats of a 2 second
            // clip start at 0, 2 and 4 seconds. With a single play, the null yield only waits one
            // frame.
            if (repeatCount > 1)
            {
                delay = new WaitForSeconds(audioSource.clip.length);
            }
            for (int i = 0; i < repeatCount; i++)
            {
                audioSource.Play();
                yield return delay;
            }
        }

        public void StopAllSounds()
        {
            // StopAllCoroutines cancels every pending repeat and music start on this component.
            // Every source is then stopped, music included.
            StopAllCoroutines();
            for (int i = 0, count = _soundsPlayers.Count; i < count; i++)
            {
                _soundsPlayers[i].Stop();
            }
        }

        /// <summary>
        /// Gives the shape of each entry in the three JSON configs: id is the lookup key, and
        /// resource is the path passed to the resource manager.
        /// </summary>
        private class SoundConfig
        {
            public string id;
            public string resource;
        }
    }
}
