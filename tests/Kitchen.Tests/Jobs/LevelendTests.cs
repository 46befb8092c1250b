using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class LevelendTests
	{
		// A new player's first level: nobody is served, the two minutes run out, the player gives up.
		private static readonly string[] timeOut = { "wait 8", "click closeButton", "wait 1", "click _playButton", "wait 125", "screen" };

		[Fact]
		public void aLevelThatRunsOutOfTimeOffersTheContinuationAndGivingUpShowsTheFailWindow()
		{
			using (var game = new GameRun())
			{
				var output = game.run(timeOut[0], timeOut[1], timeOut[2], timeOut[3], timeOut[4], timeOut[5], "click closeButton", "wait 5", "screen");
				var screens = output.Split("---- screen ----");
				Assert.Contains("TContinuationView", screens[1]);
				Assert.Contains("okButton [Button]", screens[1]);
				Assert.DoesNotContain("FailLevelView", screens[1]);
				Assert.DoesNotContain("MainGameView", screens[2]);
				Assert.Contains("FailLevelView", screens[2]);
				Assert.Contains("_levelText \"1\"", screens[2]);
				Assert.Contains("replayButton [Button]", screens[2]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void theFailWindowReplaysTheLevelThroughTheStartLevelPopup()
		{
			using (var game = new GameRun())
			{
				var output = game.run(timeOut[0], timeOut[1], timeOut[2], timeOut[3], timeOut[4], "click closeButton", "wait 5", "click replayButton", "wait 5", "screen", "click buttonPlay", "wait 3", "screen");
				var screens = output.Split("---- screen ----");
				Assert.DoesNotContain("FailLevelView", screens[1]);
				Assert.Contains("StartLevelView", screens[1]);
				Assert.Contains("MainGameView", screens[2]);
				Assert.Equal(2, output.Split("START KITCHEN: mapId=0, locationId = 0").Length - 1);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aMissingBoosterIsBoughtInTheBuyItemPopupAndThenOwned()
		{
			using (var game = new GameRun())
			{
				var output = game.run(timeOut[0], timeOut[1], timeOut[2], timeOut[3], timeOut[4], "click closeButton", "wait 5", "click replayButton", "wait 5",
					"click BoosterItemView(Clone)", "wait 2", "screen", "click buyButton", "wait 3", "screen", "click BoosterItemView(Clone)", "wait 2", "screen");
				var screens = output.Split("---- screen ----");
				Assert.Contains("BuyItemView", screens[1]);
				Assert.Contains("_name \"Extra guests\"", screens[1]);
				Assert.Contains("_price \"3\"", screens[1]);
				Assert.DoesNotContain("BuyItemView", screens[2]);
				Assert.Contains("in-app purchase Extra guests booster x1 for {money=3}", output);
				Assert.DoesNotContain("BuyItemView", screens[3]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void theGoldenDoorPopupGreetsTheFirstTryOfALaterLevelAndGoesAway()
		{
			using (var game = new GameRun())
			{
				// A first start saves a new player; this makes the first four levels won once, so the fifth is the player's.
				game.run("wait 10");
				string prefsFile = Path.Combine(game.dataFolder, "data", "persistent", "playerprefs.json");
				JObject prefs = JObject.Parse(File.ReadAllText(prefsFile));
				JObject ai = JObject.Parse((string)prefs["AI_KEY"]);
				ai["response"]["p"]["c"] = 4;
				ai["response"]["p"]["m"] = JArray.Parse("[{'i':0,'g':0,'s':3,'w':1},{'i':1,'g':0,'s':3,'w':1},{'i':2,'g':0,'s':3,'w':1},{'i':3,'g':0,'s':3,'w':1}]");
				prefs["AI_KEY"] = ai.ToString(Newtonsoft.Json.Formatting.None);
				File.WriteAllText(prefsFile, prefs.ToString());

				var output = game.run("wait 10", "click PlayButton", "wait 5", "click _touchArea", "wait 5", "click buttonPlay", "wait 1", "screen", "wait 5", "screen");
				var screens = output.Split("---- screen ----");
				Assert.Contains("START KITCHEN: mapId=0, locationId = 4", output);
				Assert.Contains("GetGoldenDoorView", screens[1]);
				Assert.Contains("_locId \"5\"", screens[1]);
				Assert.DoesNotContain("GetGoldenDoorView", screens[2]);
				Assert.Contains("MainGameView", screens[2]);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
