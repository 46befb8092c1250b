using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class CookTests
	{
		[Fact]
		public void aPattyGrilledAndPlatedWithItsBunIsServedToTheFirstGuestForGold()
		{
			using (var game = new GameRun())
			{
				// The first level: its guests want dish 10001, ingredient 1 grilled on 5001 with ingredient 3, on plate 5003.
				// Its first guest is made a special one who brings a scroll (a reward chest of gold).
				game.run("wait 8");
				var xml = System.IO.Path.Combine(game.dataFolder, "data", "cache", "cache", "game.xml");
				// The count of 1 edits only the first "<man " element, so only the first guest
				// brings a scroll.
				System.IO.File.WriteAllText(xml, new System.Text.RegularExpressions.Regex("<man ").Replace(System.IO.File.ReadAllText(xml), "<man addScroll=\"true\" ", 1));
				var output = game.run("wait 8", "click closeButton", "wait 1", "click _playButton", "wait 5", "screen",
					"click ingredient1", "wait 4", "click ingredient3", "click grillSlot0", "wait 0.5", "screen",
					"click plateSlot0", "wait 0.5", "screen", "wait 5", "screen", "click RewardChest(Clone)", "wait 1", "screen");
				// screens[0] is what came before the first "screen" command; screens[n] follows
				// the nth one.
				var screens = output.Split("---- screen ----");
				Assert.Contains("START KITCHEN: mapId=0, locationId = 0", output);
				// Gold is 0 before any guest is served and 2 after.
				Assert.Contains("levelGoldText \"0\"", screens[1]);
				Assert.DoesNotContain("onPlate1", screens[1]);
				Assert.Contains("onPlate1", screens[2]);
				Assert.Contains("onPlate3", screens[2]);
				// The served guest leaves happy (its clip's happy_end event), the plate is empty and the level's gold has grown.
				Assert.Contains("happy", screens[3]);
				Assert.Contains("PicRewardInf(Clone)", screens[3]);
				Assert.Contains("RewardChest(Clone)", screens[3]);
				Assert.DoesNotContain("onPlate1", screens[3]);
				Assert.Contains("levelGoldText \"2\"", screens[3]);
				Assert.DoesNotContain("happy", screens[4]);
				// The chest, tapped before its ten seconds are up, opens and is gone.
				Assert.Contains("RewardChest(Clone)", screens[4]);
				Assert.DoesNotContain("RewardChest(Clone)", screens[5]);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
