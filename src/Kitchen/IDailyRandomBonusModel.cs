/*
 * Defines a model set with a reward sprite, count and bonus item type; close takes a share flag.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public interface IDailyRandomBonusModel : IWindowModel, IObservable
    {
        void close(bool isShare);
        void setData(Sprite rewardImage, int rewardCount, RandomBonusItemType type);
    }
}
