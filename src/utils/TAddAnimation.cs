/*
 * Flies countClip copies of a picture from one transform's position to another's, each on a linear
 * tween that destroys its copy when done. Durations grow by 0.1 per copy, from 0.5 to 0.9 for the
 * default 5, so the last copy lands last and only it carries finishHandler. With countClip 0,
 * nothing is created and finishHandler never runs.
 */
using System;
using UnityEngine;
using DigitalRuby.Tween;

namespace utils 
{
	public static class TAddAnimation
	{
		public static void addAnimations(mwUtils mwutils,
		                                 string picName,
		                                 Transform fromClip,
		                                 Transform toClip,
		                                 int countClip = 5,
		                                 Transform parentElement = null,
		                                 Action finishHandler = null)
		{
			Vector3 fromPosition = fromClip.position;
			Vector3 toPosition = toClip.position;
			
			if (parentElement == null)
				parentElement = toClip;
			
			for ( int i = 0; i < countClip; ++i )
			{
				float duration = 0.5f + 0.1f * i;
				Action callback = (i == countClip - 1) ? finishHandler : null;
				Transform clip = mwutils.findMovieClip(picName, false);
				parentElement.addChild(clip);


				toClip.gameObject.Tween(clip, fromPosition, toPosition, duration, TweenScaleFunctions.Linear,
				//progress
				(ITween<Vector3> progress) => {
					// The clip is passed as the tween key, so each callback moves and destroys its
					// own copy.
					Transform tmp = progress.Key as Transform;
					tmp.position = progress.CurrentValue;
				}, 
				//completedEvent
				(ITween<Vector3> completition) => {
					UnityEngine.Object.Destroy((completition.Key as Transform).gameObject);
					if (callback != null)
						callback();
				});
			}
		}
	}
}
