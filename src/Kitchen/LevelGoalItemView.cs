/*
 * Shows one level goal line, picking an icon and a localized description from the current
 * kitchen's level data when the object starts. The gold goal is shown whenever setData marked the
 * item required. Otherwise the first of time, lost guests and dishes that applies is shown, and
 * the object hides itself if none applies. setData must run before Start to take effect.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Engine.Localization;
using kitchenLib;
using utils;
using app;

namespace Kitchen
{
    public class LevelGoalItemView : MonoBehaviour
    {
        public Image goldImage;
        public Image guestsImage;
        public Image timeImage;
        public Image containerImage;
        public Text descriptionText;

        private bool _isRequired;

        #region Inner

        [Inject]
        private ILocalization _localization;

        [Inject]
        private ILibrary _library;

        #endregion

        public void setData(bool isRequired)
        {
            _isRequired = isRequired;
        }

        void Start()
        {
            // Missing level data counts as zero time or zero gold.
            int requiredTime = TKitchen.instance.locXML != null ? TKitchen.instance.locXML.attrAsInt("time", false) : 0;
            int requiredMoney = TKitchen.instance.loc != null? TKitchen.instance.loc.location.goldForStar1 : 0;
            int requiredDish = TKitchen.instance.essentialDishNeed;
            int guestAmount = TKitchen.instance.possibleToLose;

            if (_isRequired)
            {
                goldImage.gameObject.SetActive(true);
                guestsImage.gameObject.SetActive(false);
                timeImage.gameObject.SetActive(false);
                containerImage.gameObject.SetActive(false);
                descriptionText.text = "" + _localization["LVL_GOALS_GOLD"] + requiredMoney;
            }
            else if (requiredTime > 0 && requiredDish < 1)
            {
                // Seconds become m:ss with single-digit seconds padded: 125 gives "2:05" and 130
                // gives "2:10".
                string time = (requiredTime / 60) + ":";
                time += requiredTime % 60 >= 10 ? (requiredTime % 60).ToString() : ("0" + requiredTime % 60);

                goldImage.gameObject.SetActive(false);
                guestsImage.gameObject.SetActive(false);
                timeImage.gameObject.SetActive(true);
                containerImage.gameObject.SetActive(false);
                descriptionText.text = _localization["LVL_GOALS_TIME"] + time;
            }
            else if (guestAmount > 0)
            {
                // One guest takes the singular suffix; more take the plural one.
                var guestText = guestAmount == 1 ? _localization["LVL_GOALS_GUEST_1"] : _localization["LVL_GOALS_GUEST_N"];

                goldImage.gameObject.SetActive(false);
                guestsImage.gameObject.SetActive(true);
                timeImage.gameObject.SetActive(false);
                containerImage.gameObject.SetActive(false);
                descriptionText.text = "" + _localization["LVL_GOALS_GUEST"] + guestAmount + guestText;
            }
            else if (requiredDish > 0)
            {
                // 1 dish uses DISH_1, 2 to 4 use DISH_2, and 5 or more use DISH_N.
                var dishText = requiredDish > 1 ? _localization["LVL_GOALS_DISH_2"] : _localization["LVL_GOALS_DISH_1"];
                dishText = requiredDish > 4 ? _localization["LVL_GOALS_DISH_N"] : dishText;

                goldImage.gameObject.SetActive(false);
                guestsImage.gameObject.SetActive(false);
                timeImage.gameObject.SetActive(false);
                containerImage.gameObject.SetActive(true);
                descriptionText.text = "" + _localization["LVL_GOALS_DISH"] + requiredDish + dishText;
            }
            else 
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
