/*
 * Checks engine pieces without a game process: a hand-set clock drives TimersManager,
 * VersionComparer is called directly, and localization and the scene manager come from the shared
 * in-process container, which is why the class joins the serial "in process" collection.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.Localization;
using Engine.Time;
using Xunit;

namespace Kitchen.Tests
{
	[Collection("in process")]
	public class EngineTests
	{
		private class Clock : ITime
		{
			public int now;
			public int getTimer() => now;
			public int unixTimeStamp() => now / 1000;
		}

		[Fact]
		public void timersFireInOrderRepeatAndComplete()
		{
			var clock = new Clock();
			var timers = new TimersManager(clock);
			var fired = new List<string>();
			var slow = timers.createTimer(300, 1);
			var fast = timers.createTimer(100, 2);
			slow.onTimer = e => fired.Add("slow");
			fast.onTimer = e => fired.Add("fast " + fast.currentCount);
			fast.onTimerComplete = e => fired.Add("fast done");
			fast.start();
			slow.start();
			// Fast fires at 100 and 200, its two repeats, then completes; slow fires once at 300;
			// the update at 400 adds nothing.
			foreach (var at in new[] { 100, 200, 300, 400 })
			{
				clock.now = at;
				timers.update();
			}
			Assert.Equal(new[] { "fast 1", "fast 2", "fast done", "slow" }, fired);
			Assert.False(fast.isStarted);
		}

		[Fact]
		public void versionsCompareByNumberPartByPart()
		{
			// Parts compare as numbers, so 10 beats 9 although "1.10" sorts before "1.9" as text.
			Assert.True(VersionComparer.isCurrentVersionActual("1.9", "1.10"));
			Assert.False(VersionComparer.isCurrentVersionActual("1.2.1", "1.2"));
			// An empty first version counts as actual.
			Assert.True(VersionComparer.isCurrentVersionActual("", "0.1"));
		}

		[Fact]
		public void aMissingStringAnswersItsKey()
		{
			var localization = InProcessGame.container.Resolve<ILocalization>();
			localization.load();
			Assert.Equal("No connection", localization["CONNECTION_ERROR"]);
			Assert.Equal("NO_SUCH_KEY", localization["NO_SUCH_KEY"]);
		}

		[Fact]
		public void aSceneThatIsNotConfiguredIsRefused()
		{
			var scenes = InProcessGame.container.Resolve<ISceneManager>();
			Assert.Throws<ArgumentException>(() => scenes.loadScene("nowhere", UnityEngine.SceneManagement.LoadSceneMode.Single));
		}
	}
}
