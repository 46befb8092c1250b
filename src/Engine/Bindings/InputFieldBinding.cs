/*
 * Two-way binding between an InputField and a property: property changes are written into the
 * field as text, and every edit in the field is written back to the property, either as the raw
 * string or parsed as an int, depending on saveAs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Engine.Bindings
{
    public class InputFieldBinding : UIBinding<InputField>
    {
        public string valuePropertyName;
        public SaveValueType saveAs;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            // The property value must not be null, since it is turned into text with ToString.
            string text = BindingHelper.getData(_sourceObject, valuePropertyName).ToString();
            _component.text = text;
        }

        protected override void initialized()
        {
            base.initialized();

            _component.onValueChanged.AddListener(onTextChanged);
        }

        private void onTextChanged(string text)
        {
            // With a saveAs value other than asInt or asString, null is written back. Text that
            // does not parse as an int, such as "" or "12a", is stored as 0.
            object newValue = null;
            switch (saveAs)
            {
                case SaveValueType.asInt:
                    int value;
                    if (int.TryParse(text, out value))
                    {
                        newValue = value;
                    }
                    else
                    {
                        newValue = 0;
                    }
                    break;
                case SaveValueType.asString:
                    newValue = text;
                    break;
            }

            BindingHelper.setData(_sourceObject, valuePropertyName, newValue);
        }
    }
}
