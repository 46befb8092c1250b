/*
 * Defines a model holding settable post data, a key count and an unlock price, unlocking by keys
 * or crystals, and going to unfinished levels.
 */
using Engine;
using mapLib;

namespace Kitchen
{
    public interface IStopBlockpostModel : IWindowModel, IObservable
    {
        void goToUnfinishedLevels();

        int GetKeysCount();

        Post PostData { get; set; }

        void UnlockForKeys();

        void UnlockForCrystals();

        int GetUnlockPrice();
    }
}
