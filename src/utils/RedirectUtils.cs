/*
 * Asks Android's PackageManager, through Unity's Java bridge, for the launch intent of package
 * bundleID and starts that activity. Exceptions from either Java call are logged and swallowed, so
 * the result is true whenever an intent was obtained, even if startActivity then failed.
 */
using System;
using UnityEngine;

namespace utils
{
	public static class RedirectUtils
	{
		public static bool IsAppInstalled(string bundleID, string ios_scheme)
		{
			var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			var pm = activity.Call<AndroidJavaObject>("getPackageManager");
			Debug.Log(" ********LaunchOtherApp**************** ");
			AndroidJavaObject launchIntent = null;
			try
			{
				launchIntent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
				activity.Call("startActivity", launchIntent);
			}
			catch (Exception ex)
			{
				Debug.Log("exception" + ex.Message);
			}

			if ((launchIntent == null))
				return false;
			return true;
		}
	}
}
