using System;
using app;
using UnityEngine;

namespace utils
{
	/// <summary>
	/// Movie clip helpers: clips come from the library; times are written h:mm:ss.
	/// </summary>
	public class mwUtils
	{
		private readonly ILibrary _library;

		public mwUtils(ILibrary library)
		{
			_library = library;
		}

		public Transform findMovieClip(string name, bool active = true)
		{
			Transform clip = _library.createMovieClip(name);
			clip.gameObject.SetActive(active);
			return clip;
		}

		public static string SecToTime(double seconds)
		{
			TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, Math.Floor(seconds)));
			return string.Format("{0}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
	}
}
