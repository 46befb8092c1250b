/*
 * Starts each game run from a save edited into a returning level-5 player on the world map, then
 * scripts purchases in the bank, the energy window, the booster tab and the shop. Store purchases
 * are declined, while in-game money and gold are spent. The checks slice the output rather than
 * split it. IndexOf of the dump marker gives everything from the first dump to the end, a second
 * IndexOf started past it gives everything from the second dump on, and lastScreen gives only the
 * last.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class ShopTests
	{
		// A first start saves a new player; this makes the save a returning player at level 5, who starts on the world map
		// (with an N-pay bank offer if nPay).
		private static void makeReturningPlayer(GameRun game, int energy = 50, bool nPay = false)
		{
			game.editSave(save =>
			{
				save["p"]["c"] = 5;
				save["u"]["e"] = energy;
				save["u"]["et"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				save["p"]["m"] = GameRun.levelsWon(5);
				// Only with nPay does the save get a "bp" object; otherwise the key is left
				// untouched.
				if (nPay)
					save["bp"] = JObject.Parse("{'c':2,'n':3}");
			});
		}

		private static string lastScreen(string output)
		{
			// Keeps only the final dump and the log after it; with no dump, LastIndexOf returns -1
			// and Substring throws.
			return output.Substring(output.LastIndexOf("---- screen ----"));
		}

		[Fact]
		public void aBankPurchaseIsDeclinedAndTheGameSaysSoWhileABoosterIsBoughtWithMoney()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				var output = game.run("wait 10", "click goldButton", "wait 1", "screen", "click com.kitchen.gold.small", "wait 3", "screen",
					"click okButton", "click boosterButton", "wait 1", "click _buyButton", "wait 2", "screen");
				// This runs from the first dump to the end, so a string found here may come from a
				// later dump as well.
				var bank = output.Substring(output.IndexOf("---- screen ----"));
				Assert.Contains("com.kitchen.gold.small [Button]", bank);
				Assert.Contains("_quantity \"5000\"", bank);
				var declined = output.Substring(output.IndexOf("---- screen ----", output.IndexOf("---- screen ----") + 1));
				Assert.Contains("_title \"Purchase failed\"", declined);
				// Gold stays at the 520 the player started with, because the declined purchase
				// added nothing.
				Assert.Contains("_goldCountText \"520\"", declined);
				// a booster of the boosters tab is bought with money (3)
				var after = lastScreen(output);
				Assert.Contains("_counter \"1\"", after);
				// The booster's price of 3 leaves 17 in money.
				Assert.Contains("_moneyCountText \"17\"", after);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aPlayerShortOfEnergyRefillsItWithMoneyWhileEnergyPacksAreDeclined()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game, 40);
				var output = game.run("wait 10", "click _energyPanel", "wait 1", "screen", "click com.kitchen.energy.add", "wait 2", "screen",
					"click okButton", "click refillButton", "wait 2", "screen");
				var window = output.Substring(output.IndexOf("---- screen ----"));
				// With 40 of 50 energy, the window asks for 10 more at a price of 5 in money.
				Assert.Contains("_needText \"10\"", window);
				Assert.Contains("_priceText \"5\"", window);
				Assert.Contains("com.kitchen.energy.hours3 [Button]", window);
				var declined = output.Substring(output.IndexOf("---- screen ----", output.IndexOf("---- screen ----") + 1));
				Assert.Contains("_title \"Purchase failed\"", declined);
				Assert.Contains("_energyCountText \"40/50\"", declined);
				var after = lastScreen(output);
				Assert.Contains("_energyCountText \"50/50\"", after);
				// The refill brings energy to 50 and takes the 5 in money, leaving 15.
				Assert.Contains("_moneyCountText \"15\"", after);
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void aPlayerUpgradesTheGrillInTheShopAndIsSentToTheBankForTheTeaMaker()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game);
				// After 5001 is upgraded, the script picks 5005, whose upgrade sends the player to
				// the bank over the shop; the two closes and the back button then return to the
				// main menu.
				var output = game.run("wait 10", "click PlayButton", "wait 5", "click shopButton", "wait 5", "click 5001", "wait 1", "click _upgradeButton",
					"wait 1", "click 5005", "wait 1", "click _upgradeButton", "wait 1", "screen", "click closeButton", "click _closeButton", "click _btBack", "wait 5", "screen");
				var shop = output.Substring(output.IndexOf("---- screen ----"));
				// Gold went from 520 to 220, so the first upgrade took 300.
				Assert.Contains("_goldCountText \"220\"", shop);
				Assert.Contains("_level \"1/2\"", shop);
				Assert.Contains("_price \"800 + 2\"", shop);
				Assert.Contains("_name \"Tea maker\"", shop);
				Assert.Contains("_name \"Toaster\"", shop);
				Assert.DoesNotContain("ITEMS_PROD_ID", shop);
				Assert.Contains("BankView", shop);
				Assert.Contains("MainMenuView", lastScreen(output));
				Assert.DoesNotContain("ShopView", lastScreen(output));
				Assert.DoesNotContain("Exception", output);
			}
		}

		[Fact]
		public void theBuyAgainOfferShowsItsBonusInTheBankAndTheDynamicOfferIsDeclined()
		{
			using (var game = new GameRun())
			{
				makeReturningPlayer(game, 50, true);
				// the offers the data updater saved: the next payment brings twice the currency; action 2000 is on
				string cache = Path.Combine(game.dataFolder, "data", "cache", "cache");
				// The offers file is written whole, replacing whatever the cache held.
				File.WriteAllText(Path.Combine(cache, "special_offers.xml"), "<specialOffers><offer c=\"2\"/></specialOffers>");
				File.WriteAllText(Path.Combine(cache, "actions.xml"), File.ReadAllText(Path.Combine(cache, "actions.xml")).Replace("status=\"0\"", "status=\"1\""));
				var output = game.run("wait 10", "screen", "click closeButton", "click closeButton", "click _logInButton", "wait 3", "click _playButton", "wait 3",
					"click closeButton", "wait 3", "screen", "click buyButton", "wait 3", "screen");
				// Before the log-in the top panel has no N-pay icon; logged in with the offer, it has.
				Assert.DoesNotContain("bankNPayIcon", output.Split("---- screen ----")[1]);
				// The check above used the first dump, taken before the log-in; bank spans from
				// that same dump to the end, so its N-pay icon can come from a later dump.
				var bank = output.Substring(output.IndexOf("---- screen ----"));
				Assert.Contains("BankView", bank);
				// The small pack's 5000, doubled by the offer, shows as a bonus of +5000.
				Assert.Contains("bonus \"+5000\"", bank);
				Assert.Contains("bankNPayIcon", bank);
				Assert.Contains("_keysCountText \"5\"", bank);
				var offer = output.Substring(output.IndexOf("---- screen ----", output.IndexOf("---- screen ----") + 1));
				Assert.Contains("TOfferWinView", offer);
				Assert.Contains("_title \"Superbucks\"", offer);
				Assert.Contains("_count \"60\"", offer);
				// The last dump follows the offer's buy button, whose store purchase is declined.
				Assert.Contains("_title \"Purchase failed\"", lastScreen(output));
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
