/*
 * Defines a presenter for close and receive presses, where receive carries a share flag.
 */
using Engine;

namespace Kitchen
{
	public interface IDailyBonusPresenter : IWindowPresenter
	{
		void closePressed();
		void receivePressed(bool isShare);
	}
}
