/*
 * Shows the localized names of the given booster items, joined by commas, for a fixed time, then
 * tells the presenter the animation is over.
 */
namespace Kitchen
{
    using System.Collections;
    using System.Xml;
    using Engine;
    using Engine.Localization;
    using UnityEngine;
    using UnityEngine.UI;
    using utils;
    using Zenject;

    /// <summary>
    /// Shows the names of the boosters put into play for the length of their animation, then tells the presenter.
    /// </summary>
    public class BonusElementAnimationView : MonoBehaviour, IWindowView
    {
        [SerializeField] private Text _itemsText;
        /// <summary>
        /// Seconds the names stay before finished is reported; the inspector can override the
        /// default.
        /// </summary>
        [SerializeField] private float _duration = 1.5f;

        [Inject] private readonly ILocalization _localization;

        private BonusElementAnimationPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (BonusElementAnimationPresenter) presenter;
        }

        public void play(XmlNode[] items)
        {
            var names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // Each name is read under ITEMS_PROD_ID_ plus the item's id attribute, so id 12
                // reads ITEMS_PROD_ID_12.
                names[i] = _localization["ITEMS_PROD_ID_" + XmlDataAdapter.attrAsInt(items[i], "id")];
            }
            _itemsText.text = string.Join(", ", names);
            // The window closes only after the wait; an empty array still shows empty text, waits
            // and then finishes.
            StartCoroutine(animate());
        }

        private IEnumerator animate()
        {
            yield return new WaitForSeconds(_duration);
            _presenter.finished();
        }
    }
}
