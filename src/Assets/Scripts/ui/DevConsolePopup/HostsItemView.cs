/*
 * One row of the host list in the dev console, filled through init by a collection binding with a
 * host record and the owning view. It shows "name: url", mirrors the record's active flag on the
 * toggle, and reports the host name to the view when the toggle is switched on.
 */
using Engine.Bindings;
using Kitchen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using utils;

namespace Assets.Scripts.ui.DevConsolePopup
{
    public class HostsItemView : MonoBehaviour, ICollectionItem
    {
        public Text text;
        public Toggle toggle;

        private DevConsolePopupModel.HostInfo _info;
        private DevConsoleView _view;

        public void init(object data, MonoBehaviour owner)
        {
            _info = (DevConsolePopupModel.HostInfo) data;
            _view = (DevConsoleView) owner;
            text.text = string.Format("{0}: {1}", _info.name, _info.url);
            toggle.isOn = _info.isActive;
        }

        /// <summary>
        /// Only a switch to on is reported; turning the toggle off sends nothing to the view.
        /// </summary>
        public void onChanged()
        {
            if (toggle.isOn)
            {
                _view.hostPressed(_info.name);
            }
        }
    }
}
