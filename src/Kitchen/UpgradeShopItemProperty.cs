/*
 * A plain holder for an upgrade picture and a property's count before and after the upgrade.
 */
using UnityEngine;

namespace Kitchen
{
    public class UpgradeShopItemProperty
    {
        public Sprite UpgradeTypePic;
        public int OldPropertyCount;
        public int NewPropertyCount;
    }
}
