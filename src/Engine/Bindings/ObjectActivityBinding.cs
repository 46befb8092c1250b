/*
 * Shows or hides the bound GameObject according to a bool or int property, where a nonzero int
 * counts as true and inverseValue flips the result.
 */
using UnityEngine;

namespace Engine.Bindings
{
    public class ObjectActivityBinding : UIBinding<Transform>
    {
        public string valuePropertyName;
        public bool inverseValue;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            object data = BindingHelper.getData(_sourceObject, valuePropertyName);
            // Any other type, including null, logs an error and falls back to false, which
            // inverseValue then turns into true. Example: int 0 gives false, and with inverseValue
            // set the object becomes active.
            bool active = false;

            if (data is bool)
            {
                active = (bool) data;
            }
            else if (data is int)
            {
                active = (int) data != 0;
            }
            else
            {
                _log.logErrorFormat("wrong property type: objType={0}, property={1}, expected bool or int", _sourceObject.GetType().FullName, valuePropertyName);
            }

            if (inverseValue)
            {
                active = !active;
            }

            // SetActive is called only when the state actually differs.
            if(_component != null && _component.gameObject.activeSelf != active)
                _component.gameObject.SetActive(active);
        }
    }
}
