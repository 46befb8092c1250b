/*
 * Defines a presenter whose only handler is a close press carrying a share flag.
 */
using Engine;

namespace Kitchen
{
    public interface IDailyRandomBonusPresenter : IWindowPresenter
    {
        void closePressed(bool isShare);
    }
}
