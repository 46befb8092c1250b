/*
 * Defines a presenter with handlers for close and share presses.
 */
using Engine;

namespace Kitchen
{
	public interface IBeatFriendPresenter : IWindowPresenter
	{
		void closePressed();

		void sharePressed();
	}
}
