/*
 * These are end-to-end tests that play scripted sessions and check what the game shows and what it
 * stores. Each test edits the player save and the server's JSON file before a run, then drives the
 * game with "wait", "click" and "screen" commands. The "screen" dumps are then checked by text,
 * along with the server file afterwards. A test can start a second run on the same GameRun to
 * check what persists between starts, and disposing the GameRun through using ends each test. The
 * last class checks the quest counter model directly from an XML node and a JSON record.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	/// <summary>
	/// Every class in the xUnit collection "game runs" runs one after another, so game runs from
	/// different test classes never overlap.
	/// </summary>
	[Collection("game runs")]
	public class SocialTests
	{
		// A first start saves a new player; this turns the save into a player at level 5 (start-of-session popups
		// come from level 2 on).
		private static void makeReturningPlayer(GameRun game)
		{
			// "c" becomes 5 and "m" becomes GameRun.levelsWon(5), which is the same pair of fields
			// that friendsPlayed writes into each friend's server progress.
			game.editSave(save =>
			{
				save["p"]["c"] = 5;
				save["p"]["m"] = GameRun.levelsWon(5);
			});
		}

		/// <summary>
		/// Element 0 is whatever the run printed before the first marker, so screens(output)[1] is
		/// the first "screen" dump and [n] is the nth.
		/// </summary>
		private static string[] screens(string output)
		{
			return output.Split("---- screen ----");
		}

		/// <summary>
		/// The server file is reread on each call, so after a run it shows what the game wrote
		/// there; changes to the returned object are kept only if they are written back to the
		/// file.
		/// </summary>
		private static JObject server(GameRun game)
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(game.dataFolder, "data", "server", "server.json")));
		}

		// The player's two Facebook friends who play (stubs/Facebook/facebook.json) saved their progress on the server: each
		// won the first five levels, with 9 and 7 gold.
		private static void friendsPlayed(GameRun game)
		{
			JObject state = server(game);
			// Each friend calls levelsWon(5) separately, so setting "g" on one friend's levels
			// cannot change the other friend's list.
			foreach (var (uid, gold) in new[] { ("100000000000002", 9), ("100000000000003", 7) })
			{
				var levels = GameRun.levelsWon(5);
				foreach (var level in levels)
					level["g"] = gold;
				// Each friend's record goes under "progress_" plus the uid, and its "d"/"p" holds
				// the won levels, a "c" of 5 and an empty "bm" array.
				state["progress_" + uid] = new JObject { ["r"] = 1, ["d"] = new JObject { ["p"] = new JObject { ["m"] = levels, ["c"] = 5, ["bm"] = new JArray() } } };
			}
			// Writing the file replaces the whole server state, including the entries that were
			// already read from it.
			File.WriteAllText(Path.Combine(game.dataFolder, "data", "server", "server.json"), state.ToString());
		}

		[Fact]
		public void aReturningPlayerClaimsTheFirstDailyBonus()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				// The first "screen" comes before receiveButton, so screen[1] shows the bonus
				// still unclaimed and screen[2] shows it after claiming.
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 5",
					"click _playButton", "wait 5", "screen", "click receiveButton", "wait 3", "screen");
				var screen = screens(output);
				// Day 1 of daily_bonus.xml gives 100 gold; the player had 520.
				Assert.Contains("DailyBonusView", screen[1]);
				Assert.Contains("DayTitleText \"Day 1\"", screen[1]);
				Assert.Contains("RewardCounterText \"X100\"", screen[1]);
				Assert.Contains("_goldCountText \"520\"", screen[1]);
				Assert.DoesNotContain("DailyBonusView", screen[2]);
				// 520 plus the day-1 reward of 100 gives 620.
				Assert.Contains("_goldCountText \"620\"", screen[2]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aReturningPlayerClaimsACompletedQuestAfterTheDailyBonus()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				// The server knows the main quest "complete 3 levels" (2 crystals) as complete.
				string serverFile = Path.Combine(game.dataFolder, "data", "server", "server.json");
				JObject server = JObject.Parse(File.ReadAllText(serverFile));
				// First throws if "quests_" holds no quest with qid 2, which fails the test before
				// any run.
				JObject quest = (JObject)((JArray)server["quests_"]).First(q => (int)q["qid"] == 2);
				quest["c"] = 3;
				quest["s"] = 2;
				File.WriteAllText(serverFile, server.ToString());
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 5",
					"click _playButton", "wait 5", "click receiveButton", "wait 3", "screen", "click confirmButton", "wait 3", "screen");
				var screen = screens(output);
				Assert.Contains("_titleText \"Quest complete\"", screen[1]);
				Assert.Contains("_itemName \"Complete levels\"", screen[1]);
				Assert.Contains("_itemAmount \"2\"", screen[1]);
				// The quest popup is dumped before confirmButton, so the balance of 20 has not yet
				// received the reward of 2.
				Assert.Contains("_moneyCountText \"20\"", screen[1]);
				Assert.DoesNotContain("QuestCompletePopupView", screen[2]);
				// 20 plus the quest's 2 gives 22.
				Assert.Contains("_moneyCountText \"22\"", screen[2]);
				// A fresh run on the same data shows 22 again, so the claimed reward was saved and
				// not only displayed.
				Assert.Contains("_moneyCountText \"22\"", game.run("wait 10", "screen"));
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void theStartPopupListsTheFriendsScoresAndAChallengeSendsTheFriendAGift()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				friendsPlayed(game);
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 5", "click _playButton", "wait 5",
					"click receiveButton", "wait 3", "click PlayButton", "wait 5", "click _touchArea", "wait 2", "screen", "click challengeButton", "wait 3", "screen");
				var screen = screens(output);
				// The friends' gold values of 9 and 7 come from the levels that friendsPlayed
				// seeded.
				Assert.Contains("earnCountText \"9\"", screen[1]);
				Assert.Contains("earnCountText \"7\"", screen[1]);
				Assert.Contains("challengeButton [Button]", screen[1]);
				Assert.DoesNotContain("StartLevelView", screen[2]);
				// The challenged friend (one picked at random) is sent an app request and, on the server, the gift.
				string friend = Regex.Match(output, "FB :: app request \\d+ \".*\" to (\\d+)").Groups[1].Value;
				// The first gift in that friend's "auth_" record names the player,
				// 100000000000001, as its sender.
				Assert.Equal("100000000000001", (string)server(game)["auth_" + friend]["g"]["g"][0]["i"]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void inALevelTheMissingBoosterIsAskedOfTwoFriends()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 5", "click _playButton", "wait 5",
					"click receiveButton", "wait 3", "click PlayButton", "wait 5", "click _touchArea", "wait 2", "click buttonPlay", "wait 12",
					"click heartBlastButton", "wait 1", "click askButton", "wait 1", "screen", "click askButton", "wait 2", "screen");
				var screen = screens(output);
				// Friend 100000000000002 is listed with its toggle on before the second askButton
				// sends the requests.
				Assert.Contains("100000000000002 [Toggle on]", screen[1]);
				Assert.Contains("nameText \"Alex Pepper\"", screen[1]);
				Assert.Contains("nameText \"Maria Salt\"", screen[1]);
				Assert.DoesNotContain("TAllFriendsListView", screen[2]);
				Assert.Contains("MainGameView", screen[2]);
				// Each friend asked holds the request for the heart-blast booster (30203) on the server.
				foreach (string friend in new[] { "100000000000002", "100000000000003" })
					Assert.Equal("{\"i\":\"100000000000001\",\"p\":\"30203\"}", server(game)["auth_" + friend]["a"]["a"][0].ToString(Newtonsoft.Json.Formatting.None));
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void inALevelAPlayerNeverLoggedInIsOfferedToInviteFriendsAndTheLevelGoesOn()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				// This script never clicks _logInButton, so the player stays logged out when
				// asking for the booster.
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _playButton", "wait 5", "click PlayButton", "wait 5",
					"click closeButton", "wait 2", "click PlayButton", "wait 5", "click _touchArea", "wait 2", "click buttonPlay", "wait 12",
					"click heartBlastButton", "wait 1", "click askButton", "wait 1", "screen", "click closeButton", "wait 200", "screen");
				var screen = screens(output);
				Assert.Contains("FbInviteFriendsWindowView", screen[1]);
				// Closed, the invite window hands the level back: its guests run out of patience and it ends.
				Assert.DoesNotContain("FbInviteFriendsWindowView", screen[2]);
				Assert.Contains("LocationLoseView", screen[2]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aFriendsGiftIsTakenFromTheInboxAndItsEnergyKept()
		{
			using (var game = new GameRun())
			{
				// A player with 30 energy (50 at most), to whom the friend Alex sent a challenge's energy gift.
				game.editSave(save =>
				{
					save["p"]["c"] = 5;
					save["u"]["e"] = 30;
					// "et" is set to the current Unix time in seconds.
					save["u"]["et"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				});
				JObject state = server(game);
				// The player's own "auth_" record is seeded with a single gift from
				// 100000000000002 whose "t" is 1; JObject.Parse accepts the single-quoted JSON.
				state["auth_100000000000001"] = JObject.Parse("{'g': {'g': [{'i': '100000000000002', 't': 1, 'k': '1'}]}}");
				File.WriteAllText(Path.Combine(game.dataFolder, "data", "server", "server.json"), state.ToString());
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 5", "click _playButton", "wait 5",
					"click receiveButton", "wait 3", "screen", "click _greenButton", "wait 2", "screen");
				// The second run skips _logInButton, which checks what carries over to a start
				// where the player is already logged in.
				var next = game.run("wait 10", "click closeButton", "wait 1", "click _playButton", "wait 5", "screen");
				var screen = screens(output);
				Assert.Contains("_userNameText \"Alex Pepper\"", screen[1]);
				Assert.Contains("_giftNameText \"Energy\"", screen[1]);
				Assert.Contains("_messagesCountText \"1\"", screen[1]);
				// Taken (and one given back to Alex), the gift adds a friend's energy (10) and leaves the inbox, also at the next start.
				Assert.Contains("_energyCountText \"40/50\"", screen[2]);
				Assert.DoesNotContain("_userNameText", screen[2]);
				Assert.Contains("_messagesCountText \"0\"", screen[2]);
				Assert.Contains("_energyCountText \"40/50\"", screens(next)[1]);
				Assert.DoesNotContain("MessageWindowView", screens(next)[1]);
				// Logged in at the start, the friends are fetched once, though the start inits the social network twice.
				Assert.Single(Regex.Matches(next, "API GET /me/friends"));
				// Alex's first gift now has "t" 0, which is the gift given back to him.
				Assert.Equal(0, (int)server(game)["auth_100000000000002"]["g"]["g"][0]["t"]);
				Assert.DoesNotContain("Exception", output + next);
			}
		}

		[Fact]
		public void thePlayerLogsOutOfFacebookAndInAgainThenInvitesFriends()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				// The five "screen" dumps come in this order: the settings while connected, after
				// disconnecting, after reconnecting, the ask-for-energy list, and the start popup
				// after inviteButton.
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 5",
					"click _btSettings", "wait 1", "screen", "click _disconnectButton", "wait 3", "screen",
					"click closeButton", "wait 1", "click _connectButton", "wait 5", "screen", "click closeButton", "wait 1",
					"click _energyPanel", "wait 1", "click askButton", "wait 1", "screen", "click askButton", "wait 2", "click closeButton", "wait 1",
					"click PlayButton", "wait 5", "click _touchArea", "wait 2", "click inviteButton", "wait 2", "screen");
				var screen = screens(output);
				Assert.Contains("_disconnectButton [Button]", screen[1]);
				Assert.Contains("FBLogOutView", screen[2]);
				Assert.Contains("_connectButton [Button]", screen[2]);
				Assert.DoesNotContain("FBLogOutView", screen[3]);
				Assert.Contains("_disconnectButton [Button]", screen[3]);
				// Logged in again, the player's friends who play are known again: asking for energy lists them, and asks both.
				Assert.Contains("nameText \"Alex Pepper\"", screen[4]);
				Assert.Contains("nameText \"Maria Salt\"", screen[4]);
				foreach (string friend in new[] { "100000000000002", "100000000000003" })
					Assert.Equal("100000000000001", (string)server(game)["auth_" + friend]["ap"]["rl"][0]["i"]);
				// The start popup invites the Facebook friends who do not play yet.
				Assert.Contains("StartLevelView", screen[5]);
				// Friends 100000000000004 and 100000000000005 are the ones invited, because they
				// do not play yet.
				Assert.Contains("[GameServer] friends invited: 100000000000004,100000000000005", output);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void thePlayerChangesTheLanguageToRussianAndBackToEnglish()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				var output = game.run("wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 5",
					"click _btSettings", "wait 1", "click languageButton", "wait 1", "screen", "click ru", "wait 1",
					"screen", "click closeButton", "wait 1", "click _playButton", "wait 5", "screen", "click closeButton", "wait 1",
					"click PlayButton", "wait 5", "click _btShop", "wait 5", "screen", "click _btSettings", "wait 1", "click languageButton", "wait 1",
					"click en", "wait 1", "click closeButton", "wait 1", "click _btBack", "wait 5", "click _btShop", "wait 5", "screen");
				var screen = screens(output);
				Assert.Contains("LangsWindowView", screen[1]);
				// Each language item shows (and takes taps on) only its own flag.
				Assert.Equal(2, screen[1].Split(" en [Button]").Length);
				Assert.Equal(2, screen[1].Split(" ru [Button]").Length);
				Assert.DoesNotContain("LangsWindowView", screen[2]);
				Assert.Contains("_titleText \"День 7\"", screen[3]);
				// The shop names each item and device in the language chosen.
				Assert.Contains("_name \"Сосиска\"", screen[4]);
				Assert.Contains("_name \"Овощерезка\"", screen[4]);
				Assert.DoesNotContain("ITEMS_PROD_ID", screen[4]);
				// The shop is checked again after switching back to English, and it shows the
				// English item name.
				Assert.Contains("_name \"Sausage\"", screen[5]);
				// The language chosen last is the one stored in playerprefs.json.
				Assert.Equal("en", (string)JObject.Parse(File.ReadAllText(Path.Combine(game.dataFolder, "data", "persistent", "playerprefs.json")))["language"]);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void theMusicTurnedOffInTheSettingsStaysOff()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				var first = game.run("wait 10", "click closeButton", "wait 1", "click _btSettings", "wait 1",
					"click _musicToggle", "wait 1", "screen");
				// The second run opens the settings without the first run's closeButton click, and
				// the music toggle shows off from the saved setting.
				var second = game.run("wait 10", "click _btSettings", "wait 1", "screen");
				Assert.Contains("_musicToggle [Toggle off]", screens(first)[1]);
				// Turning the music off leaves the sounds toggle on.
				Assert.Contains("_soundsToggle [Toggle on]", screens(first)[1]);
				Assert.Contains("_musicToggle [Toggle off]", screens(second)[1]);
				Assert.DoesNotContain("Exception", first + second);
			}
		}
	}

	// The quest counter: progress adds up to the quest's need and no further; reaching it completes the quest.
	public class QuestCounterTests
	{
		[Fact]
		public void aQuestCountsUpToItsNeedThenIsComplete()
		{
			var xml = utils.XmlDataAdapter.nodeFromText("<quest id=\"1\" name=\"serveClients\" type=\"daily\" needCount=\"15\"><rewards><reward type=\"money\" value=\"100\"/></rewards></quest>");
			// The quest record starts with "c" 10 against the XML needCount of 15.
			var quest = new Models.Quest(LitJson.JsonMapper.ToObject("{\"qid\":1,\"t\":\"daily\",\"c\":10,\"s\":1}"), xml);

			quest.CounterAdd(3);
			// 10 plus 3 gives 13, which is still under 15, so the quest stays in progress.
			Assert.Equal(13, quest.QuestCurrentCount);
			Assert.Equal(Models.QuestStatus.InProgress, quest.Status);

			quest.CounterAdd(5);
			// 13 plus 5 would be 18, but the count stops at the need of 15 and the status turns to
			// Complete.
			Assert.Equal(15, quest.QuestCurrentCount);
			Assert.Equal(Models.QuestStatus.Complete, quest.Status);
		}
	}
}
