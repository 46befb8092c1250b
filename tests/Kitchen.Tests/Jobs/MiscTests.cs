using System.IO;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class MiscTests
	{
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
				var login = new[] { "wait 10", "click closeButton", "wait 1", "click _logInButton", "wait 3" };
				var first = game.run(login);
				Assert.Contains("[ PROGRESS SYNC SUCCESS ]", first);
				File.Delete(Path.Combine(game.dataFolder, "data", "persistent", "playerprefs.json"));

				var output = game.run(login[0], login[1], login[2], login[3], login[4], "screen", "click localButton", "wait 2", "screen");
				var merge = screenOf(output);
				Assert.Contains("MergePopupView", merge);
				Assert.Contains("_onlineMergeItem", merge);
				Assert.Contains("_goldCounText \"520\"", merge);
				Assert.DoesNotContain("MergePopupView", screenOf(output, 1));
				Assert.Contains("\"p\":\"did\"", output);
				Assert.DoesNotContain("Exception", first + output);
			}
		}
	}
}
