using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class WorldmapTests
	{
		// A first start saves a new player; this turns the save into a player at level 5 with three stars on each of the
		// first five levels, element 1 of building 0 at level 2 (that building earns income; the server knows it) and ten
		// stars to spend on building 0. The last of the five levels is won lastLevelWins times; the levels from
		// threeStarLevels on have two stars only.
		private static void makeReturningPlayer(GameRun game, int lastLevelWins = 1, int threeStarLevels = 5)
		{
			// The save is changed before any run, so the first start already sees this player.
			game.editSave(save =>
			{
				save["p"]["c"] = 5;
				save["p"]["m"] = GameRun.levelsWon(5);
				// Index 4 is level 5; the levels are zero-based here.
				save["p"]["m"][4]["w"] = lastLevelWins;
				// With the default of 5 the loop runs no times. With 2, levels 3 to 5 drop to two
				// stars.
				for (int i = threeStarLevels; i < 5; i++)
					save["p"]["m"][i]["s"] = 2;
				// 'up' raises element "1" to level "2"; 's' is the 10 stars.
				save["p"]["mu"] = JArray.Parse("[{'i':0,'up':{'1':'2'},'s':10}]");
			});
			string serverFile = Path.Combine(game.dataFolder, "data", "server", "server.json");
			JObject server = JObject.Parse(File.ReadAllText(serverFile));
			// Written before the run, matching the element level set in the save.
			server["buildings_"] = JObject.Parse("{'0':{'1':2}}");
			File.WriteAllText(serverFile, server.ToString());
		}

		[Fact]
		public void aReturningPlayerClaimsTheDailyIncomeOfAnUpgradedBuilding()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				var output = game.run("wait 10", "screen", "click MoneyButton", "wait 3", "screen", "click _blockedBuildingBtn", "wait 1", "screen");
				var screens = output.Split("---- screen ----");
				Assert.Contains("_goldCountText \"520\"", screens[1]);
				Assert.Contains("MoneyButton [Button]", screens[1]);
				// Claiming adds 20: 520 becomes 540.
				Assert.Contains("_goldCountText \"540\"", screens[2]);
				// The button is gone once the income is claimed.
				Assert.DoesNotContain("MoneyButton [Button]", screens[2]);
				Assert.Contains("BlockedBuildingView", screens[3]);
				Assert.DoesNotContain("Exception", output);
				// A fresh start still shows 540, so the claim was stored and is not paid again.
				Assert.Contains("_goldCountText \"540\"", game.run("wait 10", "screen"));
			}
		}

		[Fact]
		public void aReturningPlayerUpgradesABuildingElementWhileTheStarsLast()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				var output = game.run("wait 10", "click UpgradeButton", "wait 5", "click _elements1", "wait 1", "screen",
					"click _upgradeBtn", "wait 1", "click _elements1", "wait 1", "screen",
					"click _upgradeBtn", "wait 1", "click _elements1", "wait 1", "screen", "click _playBtn", "wait 5", "screen");
				var screens = output.Split("---- screen ----");
				// Element 1 at level 2: level 3 costs 6 of the 10 stars; level 4 costs 8, more than the 4 left.
				Assert.Contains("BuildingUpgradeView", screens[1]);
				Assert.Contains("_upgradeStarsText \"6\"", screens[1]);
				Assert.Contains("_upgradeStarsText \"8\"", screens[2]);
				// After the second tap the cost still reads 8, so level 4 was not bought.
				Assert.Contains("_upgradePopup", screens[3]);
				Assert.Contains("_upgradeStarsText \"8\"", screens[3]);
				// _playBtn leaves the upgrade window for the location map.
				Assert.Contains("MainMenuView", screens[4]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aReturningPlayerUnlocksTheNextBuildingWithStarKeysAndCrystalsForTheMissingOne()
		{
			using (var game = new GameRun())
			{
				// Only the first two levels keep three stars, so the player holds two keys.
				makeReturningPlayer(game, 1, 2);
				var output = game.run("wait 10", "click _keysButton", "wait 1", "screen", "click keysButton", "wait 2", "screen",
					"click crystalsButton", "wait 2", "screen");
				var screens = output.Split("---- screen ----");
				// Three stars on two levels of map 0 earn two keys; the post before building 1 costs three, the third 3 crystals.
				Assert.Contains("_keysText \"2\"", screens[1]);
				Assert.Contains("_priceText \"3\"", screens[1]);
				Assert.Contains("_crystalsText \"3\"", screens[1]);
				Assert.Contains("StopBlockpostView", screens[2]);
				Assert.DoesNotContain("StopBlockpostView", screens[3]);
				// The default 20 money less 3 crystals leaves 17.
				Assert.Contains("_moneyCountText \"17\"", screens[3]);
				// Both keys were spent on the post.
				Assert.Contains("_keysCountText \"0\"", screens[3]);
				// A new start shows the unlock was saved: buildings 0 and 1 both have a Play
				// button.
				var next = game.run("wait 10", "screen");
				Assert.Contains("_moneyCountText \"17\"", next);
				// Parts from the split, less one, count the occurrences.
				Assert.Equal(2, next.Split("PlayButton [Button]").Length - 1);
				Assert.DoesNotContain("Exception", output + next);
			}
		}

		[Fact]
		public void aReturningPlayerEntersTheLocationMapPicksALevelWonThreeTimesAndLeavesByTheBottomPanel()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game, 3);
				// The player's door is the last one (level 5), won three times: well done, nothing to play.
				var output = game.run("wait 10", "click PlayButton", "wait 5", "screen", "click Door(Clone)5/_touchArea", "wait 1", "screen",
					"click closeButton", "wait 1", "screen", "click _btUpgrade", "wait 5", "screen", "click _playBtn", "wait 5",
					"click _btWorld", "wait 5", "screen");
				var screens = output.Split("---- screen ----");
				Assert.Contains("MainMenuView", screens[1]);
				// PlayButton opens the location map, not the world map.
				Assert.DoesNotContain("WorldMapView", screens[1]);
				for (int level = 1; level <= 5; level++)
				{
					Assert.Contains("_levelNumber \"" + level + "\"", screens[1]);
				}
				Assert.Contains("WellDonePopupView", screens[2]);
				Assert.DoesNotContain("WellDonePopupView", screens[3]);
				Assert.Contains("MainMenuView", screens[3]);
				Assert.Contains("_btWorld [Button]", screens[3]);
				Assert.Contains("BuildingUpgradeView", screens[4]);
				Assert.DoesNotContain("MainMenuView", screens[4]);
				// _btWorld goes back from the location map to the world map.
				Assert.Contains("WorldMapView", screens[5]);
				Assert.DoesNotContain("MainMenuView", screens[5]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void onAFinishedBuildingsTopFloorTheEscalatorLeadsToTheNextBuilding()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				// Building 0 has one floor, its five levels won: its escalator climbs out to building 1, levels 6 to 10.
				var output = game.run("wait 10", "click PlayButton", "wait 5", "click _escalator/_touchArea", "wait 10", "screen");
				// Only the last dump, taken after the climb, is checked.
				var screen = output.Substring(output.LastIndexOf("---- screen ----"));
				for (int level = 6; level <= 10; level++)
				{
					Assert.Contains("_levelNumber \"" + level + "\"", screen);
				}
				// Level 5 is absent: the map is replaced by building 1's, not extended.
				Assert.DoesNotContain("_levelNumber \"5\"", screen);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aPlayerWhoFinishedBuildingOneOpensBuildingTwoByItsPostAndPlaysItsFirstLevel()
		{
			using (var game = new GameRun())
			{
				// Ten levels won with three stars; building 1 was opened by its post (the places of the player's first unlock).
				game.editSave(save =>
				{
					save["p"]["c"] = 10;
					save["p"]["m"] = GameRun.levelsWon(10);
					save["u"]["ul"] = JArray.Parse("[{'15':['1','1','1']}]");
				});
				var output = game.run("wait 10", "click _keysButton", "wait 1", "screen", "click keysButton", "wait 2",
					"click _mapBuildingsContainers2/mapBuilding(Clone)/_playButtons/PlayButton", "wait 5", "screen",
					"click Door(Clone)1/_touchArea", "wait 2", "click buttonPlay", "wait 5", "screen");
				var screens = output.Split("---- screen ----");
				// Building 1's five levels give five keys; building 2's post costs four.
				Assert.Contains("StopBlockpostView", screens[1]);
				Assert.Contains("_keysText \"5\"", screens[1]);
				Assert.Contains("_priceText \"4\"", screens[1]);
				// Building 2's location map holds levels 11 to 15; the first plays.
				Assert.Contains("MainMenuView", screens[2]);
				for (int level = 11; level <= 15; level++)
				{
					Assert.Contains("_levelNumber \"" + level + "\"", screens[2]);
				}
				// Location ids are zero-based: level 11 is locationId 10.
				Assert.Contains("START KITCHEN: mapId=2, locationId = 10", output);
				Assert.Contains("MainGameView", screens[3]);
				Assert.DoesNotContain("Exception", output);
				// Building 2 stays open at the next start: three buildings to play.
				var again = game.run("wait 10", "screen");
				// One Play button each for buildings 0, 1 and 2.
				Assert.Equal(3, again.Split("PlayButton [Button]").Length - 1);
			}
		}

		[Fact]
		public void aPlayerWhoOpenedEveryPostPlaysTheLastBuildingAndTheFirst()
		{
			using (var game = new GameRun())
			{
				// Seventy levels won; posts 0-13 open buildings 1-14 (the last post, 13, is the player's block post).
				game.editSave(save =>
				{
					save["p"]["c"] = 70;
					save["p"]["b"] = 13;
					save["p"]["m"] = GameRun.levelsWon(70);
					var unlocks = new JArray();
					// One entry per post, 0 to 13.
					for (int i = 0; i < 14; i++)
						unlocks.Add(JObject.Parse("{'15':['1','1','1']}"));
					save["u"]["ul"] = unlocks;
				});
				var output = game.run("wait 10", "screen", "click _mapBuildingsContainers14/mapBuilding(Clone)/_playButtons/PlayButton", "wait 5",
					"click Door(Clone)1/_touchArea", "wait 2", "click buttonPlay", "wait 8", "screen", "click pauseButton", "wait 1", "click gotoMapButton",
					"wait 10", "click _btWorld", "wait 5", "click _mapBuildingsContainers0/mapBuilding(Clone)/_playButtons/PlayButton", "wait 5",
					"click Door(Clone)1/_touchArea", "wait 2", "click buttonPlay", "wait 8", "screen");
				var screens = output.Split("---- screen ----");
				// Every building plays and no post stands past the last one.
				Assert.Equal(15, screens[1].Split("PlayButton [Button]").Length - 1);
				Assert.DoesNotContain("_keysButton", screens[1]);
				// Building 14 starts at location 70 (14 × 5), which is level 71.
				Assert.Contains("START KITCHEN: mapId=14, locationId = 70", output);
				Assert.Contains("guest(Clone)", screens[2]);
				// Level 1 of building 0 is location 0.
				Assert.Contains("START KITCHEN: mapId=0, locationId = 0", output);
				Assert.Contains("guest(Clone)", screens[3]);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
