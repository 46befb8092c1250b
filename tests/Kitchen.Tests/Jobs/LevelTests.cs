/*
 * End-to-end level tests: each makes a returning player by editing the save that a first run left,
 * then drives a new game process with a command script and checks the screen dumps and the saved
 * profile. The dumps come back in order, so screens[n] is the state after the n-th "screen"
 * command; the saved JSON keeps the player under "p", items under "i" keyed by id, and energy
 * under "u".
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class LevelTests
	{
		// A first start saves a new player; this makes the save a player at level 5 who won each of the first five levels once
		// and owns two extra-clients and two heart-blast boosters.
		private static void makeReturningPlayer(GameRun game)
		{
			game.editSave(save =>
			{
				save["p"]["c"] = 5;
				save["p"]["m"] = GameRun.levelsWon(5);
				// Level index 4, the fifth, keeps only one star.
				save["p"]["m"][4]["s"] = 1;
				save["i"]["30207"] = JObject.Parse("{'c':2,'u':0}");
				// 30203 is the heart-blast booster: the booster test reads its count back from
				// here as 1 after one use.
				save["i"]["30203"] = JObject.Parse("{'c':2,'u':0}");
			});
		}

		[Fact]
		public void aPlayerStartsALevelFromItsPopupGuestsComeAndThePauseLeavesToTheMap()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				// Five doors are open; the second is level 2 (location 1), won once: its goal is two stars.
				var output = game.run("wait 10", "click PlayButton", "wait 5", "click Door(Clone)2/_touchArea", "wait 2", "screen",
					"click buttonPlay", "wait 20", "screen", "click pauseButton", "wait 1", "screen", "click playButton", "wait 1", "screen",
					"click pauseButton", "wait 1", "click gotoMapButton", "wait 10", "screen");
				// Text before the first marker is screens[0], so the first dump is screens[1].
				var screens = output.Split("---- screen ----");
				Assert.Contains("StartLevelView", screens[1]);
				Assert.Contains("BoosterItemView(Clone) [Button]", screens[1]);
				Assert.Contains("_chiefBubbleText \"", screens[1]);
				Assert.Contains("levelNumberText \"2\"", screens[1]);
				Assert.Contains("starsGoalText \"2\"", screens[1]);
				Assert.Contains("starGold2Text \"6\"", screens[1]);
				// locationId is zero-based: location 1 is the level the popup numbers 2.
				Assert.Contains("START KITCHEN: mapId=0, locationId = 1", output);
				Assert.Contains("MainGameView", screens[2]);
				Assert.DoesNotContain("StartLevelView", screens[2]);
				Assert.Contains("guest(Clone)", screens[2]);
				Assert.Contains("PauseView", screens[3]);
				Assert.Contains("_soundToggle [Toggle on]", screens[3]);
				Assert.DoesNotContain("PauseView", screens[4]);
				Assert.Contains("MainGameView", screens[4]);
				Assert.Contains("MainMenuView", screens[5]);
				Assert.DoesNotContain("MainGameView", screens[5]);
				// Run output includes standard error, so any logged exception fails here.
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void boostersArePickedInTheStartPopupAndUsedDuringTheLevel()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				// The extra-clients booster is the last of the four the popup offers.
				var output = game.run("wait 10", "click PlayButton", "wait 5", "click _touchArea", "wait 2", "click BoosterItemView(Clone)", "wait 1", "screen",
					"click buttonPlay", "wait 12", "screen", "click heartBlastButton", "wait 0.5", "screen", "wait 3", "screen",
					"click pauseButton", "wait 1", "click gotoMapButton", "wait 10", "click _touchArea", "wait 2", "screen");
				var screens = output.Split("---- screen ----");
				// Takes the text from the last booster view on, the extra-clients one, which shows
				// as picked (BG_ON) with its 2 owned.
				var picked = screens[1].Substring(screens[1].LastIndexOf("BoosterItemView(Clone)"));
				Assert.Contains("BG_ON", picked);
				Assert.Contains("countText \"2\"", picked);
				// Before use the heart-blast booster still counts 2 and loved mode is off.
				Assert.Contains("heartBlastCount \"2\"", screens[2]);
				Assert.DoesNotContain("lovedMode", screens[2]);
				// Using it first plays the bonus animation; three seconds later loved mode is on
				// and one booster is gone.
				Assert.Contains("BonusElementAnimationView", screens[3]);
				Assert.Contains("_itemsText \"Heart blast\"", screens[3]);
				Assert.DoesNotContain("BonusElementAnimationView", screens[4]);
				Assert.Contains("lovedMode", screens[4]);
				Assert.Contains("heartBlastCount \"1\"", screens[4]);
				// The spent booster is already saved to the profile, not just shown.
				var prefs = JObject.Parse(System.IO.File.ReadAllText(game.dataFolder + "/data/persistent/playerprefs.json"));
				Assert.Equal(1, (int)JObject.Parse((string)prefs["AI_KEY"])["response"]["i"]["30203"]["c"]);
				// Back on the map, the next popup shows extra clients unpicked and down from 2 to
				// 1, so taking it into the level spent one.
				var after = screens[5].Substring(screens[5].LastIndexOf("BoosterItemView(Clone)"));
				Assert.Contains("BG_OFF", after);
				Assert.Contains("countText \"1\"", after);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void startingALevelFirstAddsTheEnergyRestoredSinceItWasLastCountedAndKeepsWhenThatWas()
		{
			using (var game = new GameRun())
			{
				// 20 energy of 50, last counted 50 minutes ago: two restores of 10 (one each 20 minutes) are due.
				long counted = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3000;
				game.editSave(save =>
				{
					save["p"]["c"] = 5;
					save["p"]["m"] = GameRun.levelsWon(5);
					save["u"]["e"] = 20;
					save["u"]["et"] = counted;
				});
				var output = game.run("wait 10", "click PlayButton", "wait 5", "click Door(Clone)2/_touchArea", "wait 2", "click buttonPlay", "wait 5");
				var prefs = JObject.Parse(File.ReadAllText(Path.Combine(game.dataFolder, "data", "persistent", "playerprefs.json")));
				var user = JObject.Parse((string)prefs["AI_KEY"])["response"]["u"];
				// 20 and 20 restored, less the level's 5; the next restore counts from the second, 40 minutes on.
				Assert.Equal(35, (int)user["e"]);
				// The count moves on by two whole restore periods, not to now, so the ten minutes
				// past the second restore still count toward the third.
				Assert.Equal(counted + 2 * Server.SBaseUser.ENERGY_RESTORE_TIME, (long)user["et"]);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
