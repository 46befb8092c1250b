/*
 * Holds string keys for sound effects as public static fields.
 */
namespace sound
{
    public class SoundConstants
    {
        /// <summary>
        /// The fields are static but neither const nor readonly, so assigning one at runtime
        /// changes the key for every reader. SoundManager.PlaySound returns without playing when a
        /// name is not an id in soundConfig.json, so a key here plays only if that config lists it.
        /// </summary>
        public static string MONEY_PICKUP = "audioSwf_snd_money_pickup";
        public static string BUY = "audioSwf_snd_buy";
        /// <summary>
        /// This has the same text as the event type that SoundController switches on to stop all
        /// playback.
        /// </summary>
        public static string STOP_ALL_SOUNDS = "STOP_ALL_SOUNDS";
        public static string STAR_1 = "audioSwf_snd_1star";
        public static string STAR_2 = "audioSwf_snd_2stars";
        public static string STAR_3 = "audioSwf_snd_3stars";
        public static string POPUP_DOWN = "audioSwf_snd_popup_down";
        public static string POPUP_UP = "audioSwf_snd_popup_up";
        public static string PICKUP_ITEM = "audioSwf_snd_pickup_item";
        public static string ITEM_DOWN = "audioSwf_snd_item_down";
        public static string BTN_CLICK = "audioSwf_snd_btn_click";
        public static string BAD_CLICK = "audioSwf_snd_badclick";
        public static string VSADCUST =  "audioSwf_snd_vsadcust";

        public static string BOOSTER_HEART_BLUST = "boosterHartBlast";

        public static string FANFARE_HAPPY = "audioSwf_fanfare_happy";
        public static string HAPPY_LEVEL_WIN = "audioSwf_snd_happyLevelWin";

        public static string STIRRING = "audioSwf_snd_stirring";
        public static string SERVE = "audioSwf_snd_serve";

	    public static string TIMER_CLOSE = "audioSwf_snd_timerclose";  

	    public static string CATCHFIRE = "audioSwf_snd_catchfire"; 
	    public static string LEVEL_WIN = "audioSwf_fanfare_loc_unlock"; 
        public static string MOVE_TO_TRASH = "audioSwf_snd_intotrash";
    }
}
