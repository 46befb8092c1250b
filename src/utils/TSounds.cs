/*
 * Wraps the sound manager with music and sound switches. Each switch is saved to PlayerPrefs as 1
 * or 0 and pushed to the manager whenever it changes; playback calls pass straight through.
 */
using UnityEngine;
using sound;

namespace utils
{
	public class TSounds
	{
		private readonly ISoundManager _soundManager;
		private bool _musicOn = true;
		private bool _soundsOn = true;

		private const string MUSIC_ON = "MUSIC_ON";
		private const string SOUNDS_ON = "SOUNDS_ON";

		public bool musicOn
		{
			get { return _musicOn; }
			set
			{
				_musicOn = value;
				UpdateMusicPreferences();
			}
		}

		public bool soundsOn
		{
			get { return _soundsOn; }
			set
			{
				_soundsOn = value;
				UpdateSoundPreferences();
			}
		}

		public TSounds(ISoundManager soundManager)
		{
			_soundManager = soundManager;
		}

		/// <summary>
		/// Keys never saved are skipped, so their switch keeps its current value, true by default,
		/// and the manager is not told.
		/// </summary>
		public void UpdateAudioPreferences() {
			setAudioPrefs();
		}
		void setAudioPrefs()
		{
			if (PlayerPrefs.HasKey (MUSIC_ON))
			{
				_musicOn = PlayerPrefs.GetInt (MUSIC_ON) == 1;
				UpdateMusicPreferences();
			}
				
			if (PlayerPrefs.HasKey (SOUNDS_ON))
			{
				_soundsOn = PlayerPrefs.GetInt (SOUNDS_ON) == 1;
				UpdateSoundPreferences();
			}
		}

		private void UpdateSoundPreferences()
		{
			PlayerPrefs.SetInt(SOUNDS_ON, _soundsOn ? 1 : 0);
			_soundManager.ToggleMuteSounds(_soundsOn);
		}

		private void UpdateMusicPreferences()
		{
			PlayerPrefs.SetInt(MUSIC_ON, _musicOn ? 1 : 0);
			_soundManager.ToggleMuteMusic(_musicOn);
		}


		public void playKitchenMusic(int level)
		{
			_soundManager.PlayKitchenMusic(level);
		}

        /// <summary>
        /// repeatCount is narrowed to int, and the result is always -1 whatever the manager does.
        /// </summary>
        public int PlaySound(string aSoundName, long repeatCount = 0, bool isNotStopableSound = false, float aVolume = 1)
        {
			_soundManager.PlaySound(aSoundName, (int) repeatCount, isNotStopableSound, aVolume);
			
			return -1;
        }

        public void stopAllSounds()
        {
			_soundManager.StopAllSounds();
        }

		public void playMapMusic(int currentPage)
		{
			_soundManager.PlayMapMusic(currentPage);
		}
	}
}
