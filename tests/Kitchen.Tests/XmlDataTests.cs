using Models;
using utils;
using Xmls;
using Xunit;

namespace Kitchen.Tests
{
	// The game data (src/Resources/defaultConfig) read through the Xmls wrappers by the game's own readers.
	[Collection("in process")]
	public class XmlDataTests
	{
		private static T data<T>() => InProcessGame.container.Resolve<T>();

		[Fact]
		public void aLevelGivesStarsByGoldAndRewardsByStar()
		{
			data<app.IGame>();
			var level = new MLocation(0, new BaseUser.MapProgressData { GoldCount = 5 }, false, data<GameXmlWrapper>());
			// 5 gold gives 2 stars, 1 gives none, and 6 gives all three, as the first win reached.
			Assert.Equal(2, level.getStarsByGold());
			Assert.Equal(0, level.getStarsByGold(1));
			Assert.Equal(3, level.getStarsByGold(6));
			Assert.Equal(3, level.getMoneyAmountByStar(3));
			// The first dish needs ingredients 1 and 3, the ones the tutorial taps for the burger.
			Assert.Equal(new[] { 1, 3 }, level.Dishes[0].Recipe);
			// A scroll guest's chest gives one of these gold quantities (TRewardChest parses them).
			Assert.All(data<GameXmlWrapper>()["scroll"].attrAsString("rewards").Split(','), r => int.Parse(r));
		}

		[Fact]
		public void aDayFindsItsWeekAndAPurchaseItsPayment()
		{
			// Day 7 lies in a seven-day week; its last day offers three random picks.
			var week = data<DailyBonusXmlWrapper>().GetDailyBonusesWeekByDay(7);
			Assert.Equal(7, week.Count);
			Assert.Equal(3, week[6].countChildrenOfType("random"));
			var payment = data<PaymentsXmlWrapper>().getPaymentByPurchaseId("com.kitchen.gold.small");
			Assert.Equal("gold", payment.attrAsString("type"));
			Assert.Equal(5000, payment.attrAsInt("count"));
		}
	}
}
