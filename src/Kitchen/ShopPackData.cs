/*
 * Declares a four-state booster enum and a serializable bundle struct that pairs a bundle type
 * with its holder objects and UI text fields.
 */
using System;
using UnityEngine;

namespace Kitchen
{
    /// <summary>
    /// With no explicit values, Buy is 0 and Closed is 3.
    /// </summary>
    public enum BoosterState { Buy, Available, Used, Closed }

    [Serializable]
    public struct BundleData
    {
        public BankBundleType BundleType;
        public GameObject BundleHolder;
        public Transform RewardsHolder;
        public UnityEngine.UI.Text MainBundleRewardAmount;
        public UnityEngine.UI.Text SaleText;
        public UnityEngine.UI.Text PriceText;
    }
}
