/*
 * Checks that a fresh game run, after ten seconds and one dump, shows the intro, the start screen
 * with its play button and the agreement popup.
 */
using Xunit;

namespace Kitchen.Tests.Jobs
{
	[Collection("game runs")]
	public class StartTests
	{
		[Fact]
		public void aNewPlayerReachesTheStartScreenWithTheAgreement()
		{
			using (var game = new GameRun())
			{
				var output = game.run("wait 10", "screen");
				// The dump runs to the end of the output.
				var screen = output.Substring(output.IndexOf("---- screen ----"));
				Assert.Contains("IntroView", screen);
				Assert.Contains("StartScreenView", screen);
				Assert.Contains("_playButton [Button]", screen);
				Assert.Contains("AgreementPopupView", screen);
				Assert.DoesNotContain("Exception", output);
			}
		}
	}
}
