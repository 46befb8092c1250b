/*
 * End-to-end tests of what happens around a level's end: losing on time, replaying, buying a
 * missing booster, the golden-door popup, paying to continue a lost replay and opening the star
 * chest. Each runs the game process through GameRun with a command script; wonLevels first
 * rewrites a new player's save so the player is further along, and screens[n] is the n-th dump.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class LevelendTests
	{
		// A first start saves a new player; this makes the first levels won once (with three stars), the next is the player's,
		// and gives the star chest the stars collected for it.
		private static void wonLevels(GameRun game, int count, int chestStars = 0)
		{
			game.editSave(save =>
			{
				save["p"]["c"] = count;
				save["p"]["m"] = GameRun.levelsWon(count);
				// One star-chest entry, index 0, holding the given stars; Newtonsoft accepts the
				// single-quoted JSON this builds.
				save["p"]["ce"] = JArray.Parse("[{'i':0,'t':" + chestStars + ",'s':0}]");
			});
		}

		[Fact]
		public void aLevelLostOnTimeShowsTheFailWindowWhoseReplayStartsItAgain()
		{
			using (var game = new GameRun())
			{
				// A new player's first level: nobody is served, the two minutes run out, the player gives up.
				var output = game.run("wait 8", "click closeButton", "wait 1", "click _playButton", "wait 125", "screen", "click closeButton", "wait 5", "screen",
					"click replayButton", "wait 5", "screen", "click buttonPlay", "wait 3", "screen");
				var screens = output.Split("---- screen ----");
				// After 125 seconds the two-minute level is over and a continuation offer shows
				// first; closing it leads to the fail window.
				Assert.Contains("TContinuationView", screens[1]);
				Assert.DoesNotContain("MainGameView", screens[2]);
				Assert.Contains("FailLevelView", screens[2]);
				Assert.Contains("_levelText \"1\"", screens[2]);
				Assert.DoesNotContain("FailLevelView", screens[3]);
				// Replay opens the start popup rather than the level; buttonPlay starts it.
				Assert.Contains("StartLevelView", screens[3]);
				Assert.Contains("MainGameView", screens[4]);
				// Split gives one more piece than there are matches, so this checks location 0
				// started exactly twice: first start and replay.
				Assert.Equal(2, output.Split("START KITCHEN: mapId=0, locationId = 0").Length - 1);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aMissingBoosterIsBoughtInTheBuyItemPopupAndThenOwned()
		{
			using (var game = new GameRun())
			{
				// The same lost first level and replay as above, which leaves a new player at the
				// start popup owning no booster.
				var output = game.run("wait 8", "click closeButton", "wait 1", "click _playButton", "wait 125", "click closeButton", "wait 5", "click replayButton", "wait 5",
					"click BoosterItemView(Clone)", "wait 2", "screen", "click buyButton", "wait 3", "screen", "click BoosterItemView(Clone)", "wait 2", "screen");
				var screens = output.Split("---- screen ----");
				// Tapping a booster the player lacks opens the buy popup, here for extra guests at
				// 3.
				Assert.Contains("BuyItemView", screens[1]);
				Assert.Contains("_name \"Extra guests\"", screens[1]);
				Assert.Contains("_price \"3\"", screens[1]);
				Assert.DoesNotContain("BuyItemView", screens[2]);
				Assert.Contains("in-app purchase Extra guests booster x1 for {money=3}", output);
				// A second tap no longer opens the buy popup, since the booster is now owned.
				Assert.DoesNotContain("BuyItemView", screens[3]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void theGoldenDoorPopupGreetsTheFirstTryOfALaterLevelAndGoesAway()
		{
			using (var game = new GameRun())
			{
				// Four levels won, so the player's door is location 4, not tried before.
				wonLevels(game, 4);
				var output = game.run("wait 10", "click PlayButton", "wait 5", "click _touchArea", "wait 5", "click buttonPlay", "wait 1", "screen", "wait 5", "screen");
				var screens = output.Split("---- screen ----");
				Assert.Contains("START KITCHEN: mapId=0, locationId = 4", output);
				Assert.Contains("GetGoldenDoorView", screens[1]);
				// The popup numbers the level 5, one more than its locationId.
				Assert.Contains("_locId \"5\"", screens[1]);
				Assert.DoesNotContain("GetGoldenDoorView", screens[2]);
				Assert.Contains("MainGameView", screens[2]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aReplayThatLosesTooManyGuestsIsContinuedForTheContinuePrice()
		{
			using (var game = new GameRun())
			{
				// All five levels won once: the player's door is the fifth, played again; nobody is served and guests leave.
				wonLevels(game, 5);
				// 95 seconds with nobody served lets enough guests leave to lose.
				var output = game.run("wait 10", "click PlayButton", "wait 5", "click _touchArea", "wait 5", "click buttonPlay", "wait 95", "screen",
					"click buyButton", "wait 2", "screen");
				var screens = output.Split("---- screen ----");
				Assert.Contains("LocationLoseView", screens[1]);
				Assert.Contains("_loseText \"Too many lost guests\"", screens[1]);
				Assert.Contains("_price \"10\"", screens[1]);
				Assert.Contains("SET MONEY 10", output);
				Assert.DoesNotContain("LocationLoseView", screens[2]);
				Assert.Contains("MainGameView", screens[2]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void theStarChestWaitsForItsStarsThenOpensOnceWithItsRewards()
		{
			using (var game = new GameRun())
			{
				// Nine stars, one short of the ten the chest needs.
				wonLevels(game, 5, 9);
				var output = game.run("wait 10", "click PlayButton", "wait 5", "click _chestButton", "wait 1", "screen");
				Assert.Contains("ChestWarningView", output);
				Assert.Contains("_starsCount \"9/10\"", output);
				Assert.DoesNotContain("ChestOpenView", output);
				Assert.DoesNotContain("Exception", output);
			}
			// A fresh run and data folder, this time with the ten stars.
			using (var game = new GameRun())
			{
				wonLevels(game, 5, 10);
				var output = game.run("wait 10", "click PlayButton", "wait 5", "click _chestButton", "wait 1", "screen",
					"click ChestOpenView(Clone)", "wait 2", "screen", "click ChestOpenView(Clone)", "wait 1", "screen");
				var screens = output.Split("---- screen ----");
				Assert.Contains("ChestOpenView", screens[1]);
				// Either of two reward texts passes; the dump becomes the failure message.
				Assert.True(screens[2].Contains("_rewardsText \"gold +200\"") || screens[2].Contains("_rewardsText \"money +5\\nenergy +3600\""), screens[2]);
				Assert.DoesNotContain("chestIcon", screens[2]);
				Assert.DoesNotContain("ChestOpenView", screens[3]);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
