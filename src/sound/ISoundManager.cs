/*
 * Declares the calls for playing named sounds and map or kitchen music, stopping all sounds, and
 * muting music and sounds separately.
 */
namespace sound
{

	public interface ISoundManager 
	{
		void PlaySound(string soundName, int repeatCount = 0,bool isNotStopableSound = false, float volume = 1f);
		void PlayMapMusic(int currentPage);
		void PlayKitchenMusic(int level);
		void StopAllSounds();
		void ToggleMuteMusic(bool mute);
		void ToggleMuteSounds(bool mute);
	}
}
