/*
 * Runs one scripted game per test, starting from a first-start save that makeReturningPlayer edits
 * before the run, and checks the popups that open a session: the update warning, the dynamic
 * offer, the birthday, the save-progress prompt and the notice inbox. Each "screen" command in a
 * script yields one dump. Splitting the output on the dump marker therefore puts the i-th dump,
 * with the log that follows it, at index i, and index 0 holds what came before the first.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	/// <summary>
	/// xUnit runs the tests of every class in the "game runs" collection one at a time, not in
	/// parallel with each other.
	/// </summary>
	[Collection("game runs")]
	public class SessionTests
	{
		// A first start saves a new player; this turns the save into a player at level 5 (start-of-session popups
		// come from level 2 on), with the given changes to the saved profile.
		private static void makeReturningPlayer(GameRun game, int secondsToUpdate, int birthday, string notices = "[]")
		{
			// The edit is made before the script runs, so the run starts as this returning player;
			// notices must parse as a JSON array, and the default "[]" gives none.
			game.editSave(save =>
			{
				save["p"]["c"] = 5;
				save["p"]["m"] = GameRun.levelsWon(5);
				// 3600 seconds here reads as 0:59:5x in the warning's countdown a few seconds into
				// the run.
				save["su"] = secondsToUpdate;
				// With 1, THappyBirthdayView follows the offer in the second test; the other tests
				// pass 0.
				save["u"]["x"] = birthday;
				save["m"] = JArray.Parse(notices);
			});
		}

		[Fact]
		public void thePlayerLogsInToFacebookAndOutAgainOnTheStartScreen()
		{
			using (var game = new GameRun())
			{
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 5", "screen",
					"click _logOutButton", "wait 3", "screen");
				var screen = output.Split("---- screen ----");
				Assert.Contains("_logOutButton [Button]", screen[1]);
				Assert.DoesNotContain("_logInButton", screen[1]);
				Assert.Contains("_logInButton [Button]", screen[2]);
				Assert.Contains("FBLogOutView", screen[2]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aLoggedInPlayerIsWarnedOfAnUpdateOfferedTheDynamicOfferAndWishedAHappyBirthday()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game, 3600, 1);
				// The served actions.xml turns its one dynamic offer on.
				string actionsFile = Path.Combine(game.dataFolder, "data", "cache", "cache", "actions.xml");
				// Every status="0" in the cached file becomes status="1", and the file is
				// rewritten before the run reads it.
				File.WriteAllText(actionsFile, File.ReadAllText(actionsFile).Replace("status=\"0\"", "status=\"1\""));
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 5",
					"click _playButton", "wait 5", "screen", "click nextButton", "wait 2", "click receiveButton", "wait 3",
					"screen", "click closeButton", "wait 2", "screen", "click getButton", "wait 2", "screen");
				// The four dumps follow the popups in order: warning, offer, birthday, then the
				// world map once the offer's get button has closed the last one.
				var screen = output.Split("---- screen ----");
				Assert.Contains("WarningUpdateView", screen[1]);
				Assert.Contains("_timeText \"0:59:5", screen[1]);
				// The store page leaves no mark on a screen, so its opening is checked in the
				// whole log.
				Assert.Contains("OpenURL: market://details?id=", output);
				Assert.DoesNotContain("WarningUpdateView", screen[2]);
				Assert.Contains("TOfferWinView", screen[2]);
				Assert.Contains("_title \"Superbucks\"", screen[2]);
				Assert.DoesNotContain("TOfferWinView", screen[3]);
				Assert.Contains("THappyBirthdayView", screen[3]);
				Assert.DoesNotContain("THappyBirthdayView", screen[4]);
				Assert.Contains("WorldMapView", screen[4]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aPlayerNotLoggedInIsAskedToSaveTheProgressAndLogsIn()
		{
			using (var game = new GameRun())
			{
				// Not logged in, the session's popups lead to the save-progress prompt, whose
				// connect button logs in and ends on the world map.
				makeReturningPlayer(game, 3600, 0);
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _playButton", "wait 5",
					"click receiveButton", "wait 3", "screen", "click connectButton", "wait 5", "screen");
				var screen = output.Split("---- screen ----");
				Assert.Contains("SaveProgressView", screen[1]);
				Assert.DoesNotContain("WarningUpdateView", screen[1]);
				Assert.Contains("[ Game ::onLoginHandler ]", output);
				Assert.DoesNotContain("SaveProgressView", screen[2]);
				Assert.Contains("WorldMapView", screen[2]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aPlayerReadsTheServersNoticesAndOneLeadsOn()
		{
			using (var game = new GameRun())
			{
				// Newtonsoft reads the single quotes here; the first notice has the extra 'b' and
				// 'a' fields and shows a Play button, the second has only its text.
				makeReturningPlayer(game, 0, 0, "[{'i':'7','t':'A new level is open','b':'Play','a':3},{'i':'8','t':'Welcome back, chef!'}]");
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _playButton", "wait 5",
					"click receiveButton", "wait 3", "screen", "click _blueButton", "wait 3", "screen", "click closeButton", "wait 2",
					"click _btMessages", "wait 2", "screen", "click deleteButton", "wait 2", "screen");
				var screen = output.Split("---- screen ----");
				Assert.Contains("_messageText \"A new level is open\"", screen[1]);
				Assert.Contains("_buttonText \"Play\"", screen[1]);
				Assert.Contains("_messageText \"Welcome back, chef!\"", screen[1]);
				// The notice's button leads on: the inbox closes and the session's popups go on.
				Assert.DoesNotContain("MessageWindowView", screen[2]);
				Assert.Contains("SaveProgressView", screen[2]);
				// The top panel's button opens the inbox again with the notice not yet read; reading it drops it.
				Assert.DoesNotContain("A new level is open", screen[3]);
				Assert.Contains("_messageText \"Welcome back, chef!\"", screen[3]);
				Assert.Contains("MessageWindowView", screen[4]);
				Assert.DoesNotContain("Welcome back, chef!", screen[4]);
				// The second notice's id is looked for in the whole log, not in a dump.
				Assert.Contains("\"i\":\"8\"", output);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
