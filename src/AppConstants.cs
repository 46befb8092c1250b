/*
 * Holds app-wide static settings: store and legal link templates, support contact, a prefs key
 * name, sync and polling intervals, the requested FB permissions and the platform name.
 */
using System.Collections.Generic;

public class AppConstants
{
	public static string PLAY_STORE_LINK = "https://play.google.com/store/apps/details?id=";

	/// <summary>
	/// These templates carry a {0} placeholder that must be filled with string.Format before the
	/// link is used.
	/// </summary>
	public static string PRIVACY_POLICY_LINK = "https://www.gamestudio.example/downloads/privacy_policy{0}.html";
	public static string TERMS_LINK = "https://www.gamestudio.example/downloads/terms_of_service{0}.html";
	public static string PRIVACY_POLICY_LINK_2 = "http://www.gamestudio.example/{0}/privacy";
	public static string TERMS_LINK_2 = "http://www.gamestudio.example/{0}/terms";
	public static string BUNDLE_ID = "com.ixtatia.cookingplanet";
	public static string SUPPORT_EMAIL = "support@gamestudio.example";
	public static string STORE_PREFFIX = "market://details?id=";

	public static string INSTALL_TIME = "appInstallTime";

	/// <summary>
	/// Given the ten-minute note on 600, these intervals are counted in seconds.
	/// </summary>
	public static int TIME__MINIMUM_TO_SYNC_PROGRESS = 30;
	public static int TIME__POLLING_RESOURSES_FREQUENCY = 600; //каждые 10 минут
	public static int MIN_SYNC_TIME = 30;
	public static List<string> FB_USER_PERMITIONS = new List<string> {"public_profile",
		"email",
		"user_friends"};

	public static string PLATFORM = "android";
}
