/*
 * A building avatar model with a change callback, an injected log, an image-loaded field name and
 * a floor index that starts at -1.
 */
using System;
using UnityEngine;
using app;
using Zenject;
using Engine;
using Models;
using Xmls;

namespace mapLib {
    public class TBuildingAvatar {
        public Action<string, object,object> OnChanged { get; set; }
        [Inject] private ILog _log;
        #region Fields
        public const string field_OnImageLoaded = "OnImageLoaded";
        #endregion

        public void setData(IMUser user, Action onLoadCallback)
        {
        }

        public int _floor = -1;
    }
}
