/*
 * Writes text built by TextMaker into a Text component. The text is rebuilt whenever any listed
 * property changes or the active language switches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Engine.Bindings
{
    public class TextBinding : UIBinding<Text>
    {
        public TextBindigDesc bindingDesc;
        [Inject]
        private Engine.Localization.ILocalization _localization;

        protected override bool needToUpdate(string field)
        {
            // Reapplies the binding if the changed field appears anywhere in valuePropertyName.
            return Array.FindIndex(bindingDesc.valuePropertyName, x => x == field) >= 0;
        }

        protected override void applyBinding()
        {
            _component.text = TextMaker.makeText(bindingDesc, _localization, _sourceObject);
        }

        protected override void languageChanged()
        {
            applyBinding();
        }
    }
}
