using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class MiscTests
	{
		/// <summary>
		/// Finds the index-th marker, zero-based, by repeated IndexOf from just past the last hit,
		/// then keeps the text up to the next line of sixteen dashes; index 1 gives the second
		/// dump.
		/// </summary>
		private static string screenOf(string output, int index = 0)
		{
			var at = -1;
			for (var i = 0; i <= index; i++)
				at = output.IndexOf("---- screen ----", at + 1);
			return output.Substring(at, output.IndexOf("----------------", at) - at);
		}

		[Fact]
		public void aSecondDeviceOfTheSameAccountChoosesBetweenItsProgressAndTheSavedOne()
		{
			using (var game = new GameRun())
			{
				// The first device's player is at level 3 with 900 gold; the second device's is a new one (level 0, 520 gold).
				game.editSave(save =>
				{
					save["u"]["g"] = 900;
					save["p"]["c"] = 3;
				});
				var login = new[] { "wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 3" };
				// Logging in syncs this profile to the server, which then holds the 900-gold,
				// level-3 progress for the account.
				var first = game.run(login);
				Assert.Contains("[ PROGRESS SYNC SUCCESS ]", first);
				// With the local profile gone, the next run starts as a new player on the same
				// folder and server file, like a second device.
				File.Delete(Path.Combine(game.dataFolder, "data", "persistent", "playerprefs.json"));

				var output = game.run(login[0], login[1], login[2], login[3], login[4], "screen", "click localButton", "wait 2", "screen");
				var merge = screenOf(output);
				// Text before the online item belongs to the local entry, the rest to the saved
				// one.
				var online = merge.IndexOf("_onlineMergeItem");
				Assert.Contains("_goldCounText \"520\"", merge.Substring(0, online));
				Assert.Contains("_goldCounText \"900\"", merge.Substring(online));
				Assert.Contains("_levelText \"3\"", merge.Substring(online));
				// Choosing local closes the merge popup.
				Assert.DoesNotContain("MergePopupView", screenOf(output, 1));
				// The local progress is kept: the server now holds it for the account.
				var saved = JObject.Parse(File.ReadAllText(Path.Combine(game.dataFolder, "data", "server", "server.json")))["progress_100000000000001"]["d"];
				// The account's entry is progress_ plus its id, and d holds a profile in the same
				// u/p layout as the local save; here 520 gold and level 0.
				Assert.Equal(520, (int)saved["u"]["g"]);
				Assert.Equal(0, (int)saved["p"]["c"]);
				Assert.Contains("\"p\":\"did\"", output);
				Assert.DoesNotContain("Exception", first + output);
			}
		}

		[Fact]
		public void aClientOlderThanTheServedVersionIsHeldAtAnUpdateBox()
		{
			using (var game = new GameRun())
			{
				Directory.CreateDirectory(Path.Combine(game.dataFolder, "data", "server"));
				// A served active version of 9.0.0, above the 1.0 the client gives in its install
				// report.
				File.WriteAllText(Path.Combine(game.dataFolder, "data", "server", "server.json"), "{\"activeClientVersion\": \"9.0.0\"}");
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 3", "click _nextButton", "wait 1", "screen");
				var screen = screenOf(output);
				Assert.Contains("MessageBoxView", screen);
				Assert.Contains("_messageText \"A new version is available\"", screen);
				// With no close button in the dump, the box offers no way past it.
				Assert.DoesNotContain("_closeButton", screen);
				Assert.Contains("OpenURL: market://details?id=", output);
				Assert.DoesNotContain("Exception", output);
			}
		}

		// A first start saves a new player; this makes it a player at level 3 whose building 0 has element 1 at level 2,
		// and gives the server its state.
		private static void makeReturningPlayer(GameRun game, string serverState)
		{
			game.editSave(save =>
			{
				save["p"]["c"] = 3;
				save["p"]["mu"] = Newtonsoft.Json.Linq.JArray.Parse("[{'i': 0, 'up': {'1': '2'}, 's': 0}]");
			});
			// Relies on the run inside editSave having left data/server in place; the other tests
			// create it themselves.
			File.WriteAllText(Path.Combine(game.dataFolder, "data", "server", "server.json"), serverState);
		}

		[Fact]
		public void aReturningPlayerSendsTheLastSessionsLogsAndGetsTheResourcesTheServerGrants()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game, "{\"reward\": {\"g\": 100, \"m\": 5}}");
				// A log file is named by the second it starts in: the next session must start in a later one to send it.
				System.Threading.Thread.Sleep(1000);
				var output = game.run("wait 15", "screen");
				var screen = screenOf(output);
				Assert.Contains("[GameServer] logs received", output);
				// 620 is the new player's 520 gold plus the granted 100; 25 money is 20 plus 5.
				Assert.Contains("_goldCountText \"620\"", screen);
				Assert.Contains("_moneyCountText \"25\"", screen);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void claimingABuildingsIncomeSchedulesTheNextDaysIncomeNotification()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game, "{\"buildings_\": {\"0\": {\"1\": 2}}}");
				var output = game.run("wait 10", "click MoneyButton", "wait 3", "screen");
				// 520 plus the 20 collected from building 0, whose element 1 is at level 2.
				Assert.Contains("_goldCountText \"540\"", screenOf(output));
				// 86400000 ms is 24 hours.
				Assert.Contains("Notification 1 in 86400000 ms: Kitchen: Your restaurants' income is ready to collect!", output);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void theInstallIsReportedOnlyOnTheFirstStart()
		{
			using (var game = new GameRun())
			{
				var first = game.run("wait 10");
				var second = game.run("wait 10");
				Assert.Contains("[GameServer] install reported: {\"v\":\"1.0\",\"p\":\"android\"}", first);
				Assert.DoesNotContain("install reported", second);
				Assert.DoesNotContain("Exception", first + second);
			}
		}

		[Fact]
		public void theTutorialPointsAReturningPlayerAtABuildingsIncome()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game, "{\"buildings_\": {\"0\": {\"1\": 2}}}");
				var output = game.run("wait 10", "click closeButton", "click _logInButton", "wait 3", "click _playButton", "wait 5",
					"click closeButton", "wait 5", "screen", "click MoneyButton", "wait 3", "screen");
				var pointed = screenOf(output);
				Assert.Contains("TutorialView", pointed);
				Assert.Contains("tooltip1Text \"Your restaurant has earned income. Tap to collect it!\"", pointed);
				// Collecting the income clears the tutorial pointer.
				Assert.DoesNotContain("TutorialView", screenOf(output, 1));
				Assert.Contains("STEP = 5041", output);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void withTheServerDownANewPlayerStillReachesTheStartScreenAndPlaysOffline()
		{
			using (var game = new GameRun())
			{
				Directory.CreateDirectory(Path.Combine(game.dataFolder, "data", "server"));
				File.WriteAllText(Path.Combine(game.dataFolder, "data", "server", "server.json"), "{\"unavailable\": true}");
				// A log-in attempt meets the no-connection box; once it is closed, Play still plays.
				var output = game.run("wait 20", "screen", "click closeButton", "click _logInButton", "wait 1", "screen",
					"click closeButton", "click _playButton", "wait 10", "screen");
				Assert.Contains("503 Service Unavailable", output);
				// The start screen is reached despite the failed server calls.
				Assert.Contains("_playButton [Button]", screenOf(output));
				Assert.Contains("NoConnectionView", screenOf(output, 1));
				Assert.Contains("MainGameView", screenOf(output, 2));
				Assert.Contains("START KITCHEN: mapId=0, locationId = 0", output);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void claimingIncomeWithTheServerDownShowsTheNoConnectionBox()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game, "{\"unavailable\": true}");
				var output = game.run("wait 25", "click MoneyButton", "wait 2", "screen");
				var screen = screenOf(output);
				Assert.Contains("NoConnectionView", screen);
				Assert.Contains("_messageText \"Server error\"", screen);
				Assert.DoesNotContain("/b/ar", output);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aVersionIsActualUnlessOlderNumberByNumber()
		{
			// Parts compare as numbers: 10 is above 2, and the shorter second version still counts
			// as actual.
			Assert.True(Engine.VersionComparer.isCurrentVersionActual("1.2.0", "1.10"));
			// The pair the update-box test sets up: 1.0 is older than 9.0.0.
			Assert.False(Engine.VersionComparer.isCurrentVersionActual("9.0.0", "1.0"));
		}
	}
}
