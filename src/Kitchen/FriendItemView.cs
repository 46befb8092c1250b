/*
 * Displays one friend row. It starts from a gender-based default avatar and replaces it with a
 * downloaded one when available. A challenge button appears for friends with zero score and an
 * earnings block for positive scores. The challenge press reports the friend's id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Social;
using Zenject;
using utils;

namespace Kitchen
{
    public class FriendItemView : MonoBehaviour
    {
        public Action<string> OnClick;

        public GameObject earnBlock;
        public Text earnCountText;
        public Text orderText;
        public RawImage avatarRawImage;
        public Button challengeButton;

        public Texture2D defaultAvatarBoy;
        public Texture2D defaultAvatarGirl;
        public Texture2D defaultAvatarChief;

        private FriendListData _model;

        public void setData(FriendListData friendData)
        {
            _model = friendData;
            // _model is assigned first because the coroutine reads its gender immediately.
            StartCoroutine(downloadAvatar(friendData.iconUrl));
            // A negative score hides both the button and the earnings block.
            challengeButton.gameObject.SetActive(friendData.score == 0);
            earnBlock.SetActive(friendData.score > 0);
            earnCountText.text = friendData.score.ToString();
        }

        #region Button Clicks

        public void challengeButtonPressed()
        {
            if (OnClick != null)
            {
                OnClick(_model.id);
            }
        }

        #endregion

        private IEnumerator downloadAvatar(string avatarUrl)
        {
            // "male" picks the boy texture, "female" the girl texture, and any other value the
            // chief texture. This default stays when the URL is empty or the download fails.
            avatarRawImage.texture = _model.gender == "male" ? defaultAvatarBoy : _model.gender == "female" ? defaultAvatarGirl : defaultAvatarChief;
            if (string.IsNullOrEmpty(avatarUrl))
            {
                yield break;
            }

            using (var www = new WWW(avatarUrl))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogWarningFormat("downloadAvatar error={0}", www.error);
                    yield break;
                }
                avatarRawImage.texture = www.texture;
            }
        }
    }
}
