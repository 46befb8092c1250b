using System.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class WinTests
	{
		// One serving of the first level's dish 10001: a patty grilled on 5001, its bun, the plate handed to the waiting guest.
		private static readonly string[] serve = { "click ingredient1", "wait 4", "click ingredient3", "click grillSlot0", "wait 0.5", "click plateSlot0", "wait 3" };

		[Fact]
		public void servingEveryGuestOfTheFirstLevelWinsItWithThreeStarsAndNextOffersTheSecond()
		{
			using (var game = new GameRun())
			{
				var script = new[] { "wait 8", "click closeButton", "wait 1", "click _logInButton", "wait 3", "click _playButton", "wait 5" }
					.Concat(serve).Concat(serve).Concat(serve)
					.Concat(new[] { "wait 0.5", "screen", "wait 5", "screen", "click closeButton", "wait 1", "screen", "click shareButton", "wait 1", "click nextButton", "wait 5", "screen",
						"click buttonPlay", "wait 3", "screen" });
				var output = game.run(script.ToArray());
				var screens = output.Split("---- screen ----");
				// Three guests paid 2 gold each: 6 reaches star3 of location 0; the level-complete popup plays over the kitchen.
				Assert.Contains("levelGoldText \"6\"", screens[1]);
				Assert.Contains("LevelCompleteView", screens[1]);
				Assert.Contains("DevToDev :: event LevelWin {stars=3, superbucks_reward=6", output);
				Assert.Contains("SET GOLD 526", output);
				// The finish window shows the reward and three stars; after the first win the rate-us popup asks once.
				Assert.DoesNotContain("MainGameView", screens[2]);
				Assert.Contains("_earnMoneyCount \"6\"", screens[2]);
				Assert.Contains("_starIconActive3", screens[2]);
				Assert.Contains("_chestStarsCount \"3/10\"", screens[2]);
				Assert.Contains("RateUSView", screens[2]);
				Assert.DoesNotContain("RateUSView", screens[3]);
				Assert.Contains("FinishLevelView", screens[3]);
				// Share (the player logged in to Facebook) posts the game's link.
				Assert.Contains("FB :: feed share http://127.0.0.1:8765/stat/", output);
				// Next opens the second level's start popup, whose Play starts location 1.
				Assert.DoesNotContain("FinishLevelView", screens[4]);
				Assert.Contains("StartLevelView", screens[4]);
				Assert.Contains("START KITCHEN: mapId=0, locationId = 1", output);
				Assert.Contains("MainGameView", screens[5]);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
