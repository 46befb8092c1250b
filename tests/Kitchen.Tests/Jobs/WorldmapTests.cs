using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class WorldmapTests
	{
		// A first start saves a new player; this turns the save into a player at level 5 with three stars on each of the
		// first five levels, element 1 of building 0 at level 2 (that building earns income) and the server knowing it.
		private static void makeReturningPlayer(GameRun game)
		{
			game.run("wait 10");
			string prefsFile = Path.Combine(game.dataFolder, "data", "persistent", "playerprefs.json");
			JObject prefs = JObject.Parse(File.ReadAllText(prefsFile));
			JObject ai = JObject.Parse((string)prefs["AI_KEY"]);
			JObject progress = (JObject)ai["response"]["p"];
			progress["c"] = 5;
			progress["m"] = JArray.Parse("[{'i':0,'g':0,'s':3,'w':1},{'i':1,'g':0,'s':3,'w':1},{'i':2,'g':0,'s':3,'w':1},{'i':3,'g':0,'s':3,'w':1},{'i':4,'g':0,'s':3,'w':1}]");
			progress["mu"] = JArray.Parse("[{'i':0,'up':{'1':'2'}}]");
			prefs["AI_KEY"] = ai.ToString(Newtonsoft.Json.Formatting.None);
			File.WriteAllText(prefsFile, prefs.ToString());
			string serverFile = Path.Combine(game.dataFolder, "data", "server", "server.json");
			JObject server = JObject.Parse(File.ReadAllText(serverFile));
			server["buildings_"] = JObject.Parse("{'0':{'1':2}}");
			File.WriteAllText(serverFile, server.ToString());
		}

		[Fact]
		public void aReturningPlayerClaimsTheDailyIncomeOfAnUpgradedBuilding()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				var output = game.run("wait 10", "screen", "click MoneyButton", "wait 3", "screen");
				var before = output.Substring(output.IndexOf("---- screen ----"));
				var after = output.Substring(output.LastIndexOf("---- screen ----"));
				Assert.Contains("_goldCountText \"520\"", before);
				Assert.Contains("MoneyButton [Button]", before);
				Assert.Contains("_goldCountText \"540\"", after);
				Assert.DoesNotContain("MoneyButton [Button]", after);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
