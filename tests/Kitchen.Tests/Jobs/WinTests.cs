using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class WinTests
	{
		// A new player's first level is the kitchen tutorial (t1): a burger (meat grilled on 5001, bun, plate 5003), then a
		// salad from the shredder 5006; each tooltip waits for its action. The third guest's burger wins the level.
		[Fact]
		public void aNewPlayerFollowsTheTutorialToWinTheFirstLevelWithThreeStarsAndNextOffersTheSecond()
		{
			using (var game = new GameRun())
			{
				// Each "screen" adds one dump, in this order. Adding or dropping one shifts every
				// index below.
				var output = game.run("wait 8", "click closeButton", "wait 1", "click _logInButton", "wait 3", "click _playButton", "wait 5", "screen",
					"wait 3", "screen", "click ingredient1", "wait 2", "screen", "click grillSlot0", "screen", "click ingredient3", "wait 0.5", "screen",
					"click plateSlot0", "wait 6", "screen", "click ingredient4", "wait 3", "click shredderSlot0", "click plateSlot0", "wait 5", "screen",
					"click ingredient1", "click ingredient4", "wait 3.5", "click grillSlot0", "click shredderSlot0", "screen", "hold plateSlot0 1.5", "screen",
					"click ingredient1", "wait 4", "click ingredient3", "click grillSlot0", "wait 0.5", "click plateSlot0", "wait 3.5", "screen",
					"wait 5", "screen", "click closeButton", "wait 1", "screen", "click shareButton", "wait 1", "click background", "wait 1", "screen",
					"click nextButton", "wait 5", "screen", "click buttonPlay", "wait 3", "screen");
				// screens[0] holds the output before the first dump, so screens[n] is the nth
				// "screen" command.
				var screens = output.Split("---- screen ----");
				string[] tips = { "Tap the meat to put it on the grill", "Tap it to put it on the plate", "tap the bun",
					"Tap the plate to serve the guest", "Tap the shredder" };
				Assert.Contains(tips[0], screens[1]);
				// The meat tip is still up after three more seconds of waiting.
				Assert.Contains(tips[0], screens[2]);
				// Tip i shows on screen i + 2, one per tutorial action: plate, bun, serve,
				// shredder.
				for (int i = 1; i < tips.Length; i++)
				{
					Assert.Contains(tips[i], screens[i + 2]);
				}
				Assert.DoesNotContain("TutorialView", screens[7]);
				// Two guests served by now, at 2 gold each, make 4.
				Assert.Contains("levelGoldText \"4\"", screens[7]);
				// Meat and a salad make no dish: held down, the plate goes to the trash.
				Assert.Contains("onPlate4", screens[8]);
				Assert.DoesNotContain("onPlate", screens[9]);
				// Three guests paid 2 gold each: 6 reaches star3 of location 0; the level-complete popup plays over the kitchen.
				Assert.Contains("levelGoldText \"6\"", screens[10]);
				Assert.Contains("LevelCompleteView", screens[10]);
				Assert.Contains("DevToDev :: event LevelWin {stars=3, superbucks_reward=6", output);
				// The default profile's 520 gold plus the 6 reward gives 526.
				Assert.Contains("SET GOLD 526", output);
				// The finish window shows the reward and three stars; after the first win the rate-us popup asks once.
				Assert.DoesNotContain("MainGameView", screens[11]);
				Assert.Contains("_earnMoneyCount \"6\"", screens[11]);
				Assert.Contains("_starIconActive3", screens[11]);
				Assert.Contains("_chestStarsCount \"3/10\"", screens[11]);
				Assert.Contains("RateUSView", screens[11]);
				// Then the tutorial (t2) shows the stars and, once tapped, the Next button.
				Assert.DoesNotContain("RateUSView", screens[12]);
				Assert.Contains("These are the stars you earned", screens[12]);
				Assert.Contains("Tap Next", screens[13]);
				// Share (the player logged in to Facebook) posts the game's link.
				Assert.Contains("FB :: feed share http://127.0.0.1:8765/stat/", output);
				// Next opens the second level's start popup (t3 points at Play), whose Play starts location 1 and its toaster.
				Assert.DoesNotContain("FinishLevelView", screens[14]);
				Assert.Contains("StartLevelView", screens[14]);
				Assert.Contains("Tap Play", screens[14]);
				Assert.Contains("START KITCHEN: mapId=0, locationId = 1", output);
				Assert.Contains("MainGameView", screens[15]);
				Assert.Contains("the toaster! Tap the sausage", screens[15]);
				Assert.DoesNotContain("Exception", output);
				// The first steps are done in the saved game, so they do not come back.
				var prefs = JObject.Parse(File.ReadAllText(Path.Combine(game.dataFolder, "data", "persistent", "playerprefs.json")));
				// AI_KEY holds the profile as a JSON string, so it is parsed a second time.
				var tutorial = JObject.Parse((string)prefs["AI_KEY"])["response"]["u"]["t"];
				// 1 marks the step done.
				Assert.Equal(1, (int)tutorial["t1"]);
				Assert.Equal(1, (int)tutorial["t2"]);
			}
		}
	}
}
