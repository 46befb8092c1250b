/*
 * Language choice entry that shows the flags matching a language id and reports that id when
 * pressed.
 */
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

        public void updateView(string langId, string id, int index, string title)
        {
        
            for (var i = 0; i < flags.Length; i++)
            {
                // Matching is by substring, so a flag named "en" lights up for "en_US". _lang is
                // set only on a match, so with no match langPressed reports the previous value,
                // initially null.
                if (langId.Contains(flags[i].name))
                {
                    flags[i].enabled = true;
                    _lang = langId;
                    Debug.Log("lang >> " + langId + " type " + flags[i].name+"  index " + index);
                }
                else
                {
                    flags[i].enabled = false;
                }
            }
        }
    }
}
