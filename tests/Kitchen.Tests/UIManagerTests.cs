/*
 * Opens real windows through UIManager and checks how they stack, how they are found, what the
 * close callback receives, and how an open window is reused.
 */
using Engine;
using Xunit;

namespace Kitchen.Tests
{
	// Windows built from config/ui.json through the real UIManager.
	[Collection("in process")]
	public class UIManagerTests
	{
		[Fact]
		public void windowsStackByDepthAndTheirCloseResultReachesTheCallback()
		{
			var ui = InProcessGame.container.Resolve<IUIManager>();
			// Closing everything first clears windows left by other tests, so openCount counts
			// only the two opened here.
			ui.closeAll(null);
			object result = null;
			var keys = ui.showWindow(typeof(KeyInfoPopupWindow), WINDOW_DEPTH.WINDOW_4, (w, r) => result = r);
			var agreement = ui.showWindow(typeof(AgreementPopupWindow), WINDOW_DEPTH.DEFAULT);
			Assert.Equal(2, ui.openCount);
			Assert.Same(agreement, ui.findWindow(typeof(AgreementPopupWindow)));
			var root = keys.view.getGameObject().transform.parent;
			// The WINDOW_4 window ends up as its parent's last child, above the DEFAULT one.
			Assert.Same(keys.view.getGameObject(), root.GetChild(root.childCount - 1).gameObject);

			ui.closeWindow(keys.model, "done");
			Assert.Equal("done", result);
			Assert.Null(ui.findWindow(typeof(KeyInfoPopupWindow)));
			// With the last argument true, the open instance is returned instead of a new one, so
			// the count stays 1.
			Assert.Same(agreement, ui.showWindow(typeof(AgreementPopupWindow), WINDOW_DEPTH.DEFAULT, null, true));
			Assert.Equal(1, ui.openCount);
		}
	}
}
