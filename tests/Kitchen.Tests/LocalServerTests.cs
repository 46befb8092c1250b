/*
 * Calls the offline server's buy and use executers directly, each through a URLRequest that holds
 * only the data. The server's user is seeded with the default profile first, so money and counts
 * start from known values.
 */
using System.Collections.Generic;
using Engine.Net;
using Server;
using Xunit;

namespace Kitchen.Tests
{
	// The offline server (Server/LocalServer) on the stored profile, as HTTPService hands it the item requests.
	[Collection("in process")]
	public class LocalServerTests
	{
		private static void call(System.Action<URLRequest, System.Action<object, URLRequest>> executer, Dictionary<string, object> data)
		{
			string answer = null;
			// The answer is read right after the executer returns, so this relies on the callback
			// running before it returns; otherwise answer stays null and the assertion fails.
			executer(new URLRequest { data = data }, (result, request) => answer = (string)result);
			Assert.Contains("response", answer);
		}

		[Fact]
		public void buyingAndUsingABoosterChangesTheStoredCountAndMoney()
		{
			InProcessGame.container.Resolve<app.IGame>();
			var server = LocalServer.instance;
			server.user.userObject = externalLib.Json.ToObject(LocalDataManager.getAIResponce(null))["response"]["u"];
			int money = server.user.getMoney();
			// The counts are read through this SItem after each call, so they show what the
			// executers stored.
			var items = new SItem();

			call(ItemsBuyExecuter.execute, new Dictionary<string, object> { { "i", "30201" }, { "u", 0 } });
			// In the default profile, one of item 30201 costs 3 money.
			Assert.Equal(money - 3, server.user.getMoney());
			Assert.Equal(1, (int)items.getItems()["30201"]["c"]);

			call(ItemsUseExecuter.execute, new Dictionary<string, object> { { "i", 30201 } });
			Assert.Equal(0, (int)items.getItems()["30201"]["c"]);
		}
	}
}
