/*
 * Shows the level goals popup. Start fills the required and the additional goal item and starts a
 * 2.5-second timer that closes the popup. A panel click closes it sooner through the same
 * presenter call.
 */
using UnityEngine.EventSystems;

namespace Kitchen
{
    using app;
    using Engine;
    using kitchenLib;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using utils;

    public class LevelGoalsView : MonoBehaviour, IWindowView
    {
        [SerializeField] private GameObject _levelGoalItemRequired;

        [SerializeField] private GameObject _levelGoalItemAdditional;
    

        private ILevelGoalsPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (ILevelGoalsPresenter) presenter;
        }

        public void onPanelClick()
        {
            _presenter.close();
        }

        void Start() {
        
            initItem(_levelGoalItemRequired, true);
            initItem(_levelGoalItemAdditional);
            StartCoroutine(autoClose());
           

        }
    

    
        private void initItem(GameObject gameObject, bool isRequired = false)
        {
            // Each goal object must carry a LevelGoalItemView component; only the required flag is
            // passed to it.
            gameObject.GetComponent<LevelGoalItemView>().setData(isRequired);
        }
    

        private IEnumerator autoClose(float delay = 2.5f)
        {
            yield return new WaitForSeconds(delay);
            _presenter.close();
        }


        public string energyPrice
        {
            get
            {
                // Without location XML the count is 0; otherwise the location's energy attribute
                // is read as an int, and the text is prefixed with a minus, e.g. 5 becomes "-5"
                // and 0 becomes "-0".
                var energyCount = TKitchen.instance.locXML != null
                    ? XmlDataAdapter.attrAsInt(TKitchen.instance.locXML, "energy", false)
                    : 0;

                return "-" + energyCount;
            }
        }
    }
}
