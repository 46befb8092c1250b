using System;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Engine;

namespace Kitchen
{
    public class LangItemView : MonoBehaviour
    {
        #region Inner

        public Button[] buttons;
        public Image[] flags;

        private string _lang;
      

        public Action<string> OnLangClicked;
        #endregion

       public void langPressed()
        {
            if (OnLangClicked != null)
            {
                OnLangClicked(_lang);
            }
        }

        public void updateView(string type, string id, int index, string title)
        {
        
            for (var i = 0; i < flags.Length; i++)
            {
                if (type.Contains(flags[i].name))
                {
                    flags[i].enabled = true;
                    _lang = type;
                    Debug.Log("lang >> " + type + " type " + flags[i].name+"  index " + index);
                }
                else
                {
                    flags[i].enabled = false;
                }
            }
        }
    }
}
