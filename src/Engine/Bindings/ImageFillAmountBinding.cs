/*
 * Drives an Image's fillAmount from a property; the boxed value is unboxed directly as float, so
 * the property must be a float and not an int or double.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Engine.Bindings
{
    public class ImageFillAmountBinding : UIBinding<Image>
    {
        public string valuePropertyName;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            float newValue = (float) BindingHelper.getData(_sourceObject, valuePropertyName);
            _component.fillAmount = newValue;
        }
    }
}
