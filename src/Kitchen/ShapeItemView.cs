/*
 * Button target that reports a stored product id to a callback. initShapeItem must run first;
 * until then presses are ignored because the callback is null.
 */
using System;
using UnityEngine;

namespace Kitchen
{
    public class ShapeItemView : MonoBehaviour
    {
        private Action<int> _callback;
        private int _prodId;

        public void itemPressed()
        {
            if (_callback != null)
            {
                _callback(_prodId);
            }
        }

        public void initShapeItem(int prodId, Action<int>pressCallback)
        {
            _callback = pressCallback;
            _prodId = prodId;
        }
    }
}
