/*
 * Passes the stop-blockpost window's actions and prices through to its model. init must run first,
 * since it stores the model by cast and every other member reads Model.
 */
using Engine;

namespace Kitchen
{
    public class StopBlockpostPresenter : IStopBlockpostPresenter
    {
        public IStopBlockpostModel Model { get; private set; }

        public void init(IWindowModel model, IWindowView view)
        {
            Model = (IStopBlockpostModel) model;
        }

        public void destroy()
        {
        }

        public void goTounfinishedLevels()
        {
            Model.goToUnfinishedLevels();
        }

        public int getKeyPrice()
        {
            // The key price comes from the model's PostData, while the crystal price comes from
            // the model itself.
            return Model.PostData.GetPrice();
        }

        public void UnlockForKeys()
        {
            Model.UnlockForKeys();
        }

        public void UnlockForCrystals()
        {
            Model.UnlockForCrystals();
        }

        public int GetUnlockPrice()
        {
            return Model.GetUnlockPrice();
        }
    }
}
