/*
 * A nested-prefab view for one avatar on a building floor. When the inner instance is updated, it
 * looks up the avatar data component and a click receiver. On release it reports its floor and
 * whether the shown user is the local MUser.
 */
using System;
using Models;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using utils;
using app;
using Kitchen;
using Zenject;
using Engine;

namespace mapLib
{
    public class TBuildingAvatarView : NestedPrefab, IObservable
    {
        public Action<string, object,object> OnChanged { get; set; }
        #region Fields
        public const string field_OnAvatarClick = "OnAvatarClick";
        #endregion

        public int floor
        {
            get { return  _floor; }
            set { _floor = value; }
        }

        protected override void instanceUpdated()
        {
            // Both lookups must succeed before setData or a click can work, since each uses what
            // is cached here.
            _avatarImp = instance.GetComponent<TBuildingAvatarData>();
            touchFloorListener = instance.transform.GetComponentInChildren<ClickReciever>();
            touchFloorListener.onClick.AddListener(OnAratarClicked);
        }

        private void OnAratarClicked(bool isDown, PointerEventData eventData, object passedObject)
        {
            // The change notice carries the floor as the first value and the local-user flag as
            // the second.
            if(!isDown)
                WindowModelHelper.safeCall(OnChanged, field_OnAvatarClick,floor,_isMe);
        }

        public void setData(BaseUser user)
        {
            // Only an MUser counts as the local player.
            _isMe = user is MUser;
            _avatarImp.update(user);
        }
        ClickReciever touchFloorListener;
        private TBuildingAvatarData _avatarImp;
        private bool _isMe;
        private int _floor = -1;

        private void OnDestroy()
        {
            // Removes every listener from the receiver, including the one added in
            // instanceUpdated.
            this.touchFloorListener.onClick.RemoveAllListeners();
        }
    }
}
