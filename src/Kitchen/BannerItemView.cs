/*
 * Displays a cross-promotion banner whose picture is chosen by name from a serialized texture set.
 * When pressed it reports the stored bundle and scheme ids. A coroutine can also load the picture
 * from the stored string as a URL, falling back to a default picture object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using app;

namespace Kitchen
{
    public class BannerItemView : MonoBehaviour
    {
        #region Inner
        public GameObject defaultPicture;
        public RawImage urlPicture;
        public Texture2D[] backPictures;

        private string _url;
        private string _bundleId;
        private string _schemeId;
        /// <summary>
        /// Size of the blank texture used when no named picture matches.
        /// </summary>
        private Vector2 _backSize = new Vector2(361, 98);

        public Action<string, string> OnBannerClicked;
        #endregion

        public void playPressed()
        {
            if (OnBannerClicked != null)
            {
                OnBannerClicked(_bundleId, _schemeId);
            }
        }

        /// <summary>
        /// The id is kept in _url, so imageLoad treats the same string as its address.
        /// </summary>
        public void updateView(string idUrl, string bundle_id, string scheme_id)
        {
            urlPicture.texture = getBackTextureById(idUrl);
            urlPicture.enabled = true;
            // Resizes the image to the chosen texture, so the blank fallback comes out at 361 by
            // 98.
            urlPicture.SetNativeSize();
            _url = idUrl;
            _bundleId = bundle_id;
            _schemeId = scheme_id;
        }

        /// <summary>
        /// Linear search by asset name where the first match wins. When nothing matches it returns
        /// a new blank texture rather than null.
        /// </summary>
        Texture2D getBackTextureById(string id)
        {
            for (var i = 0; i < backPictures.Length; i++)
            {
                if (backPictures[i].name == id)
                {
                    return backPictures[i];
                }
            }

            return new Texture2D((int)_backSize.x, (int)_backSize.y);
        }

        /// <summary>
        /// Both pictures start hidden. On a download error only a warning is logged and both stay
        /// hidden.
        /// </summary>
        IEnumerator imageLoad()
        {
            urlPicture.enabled = false;
            defaultPicture.SetActive(false);
            if (string.IsNullOrEmpty(_url))
            {
                defaultPicture.SetActive(true);
            }
            else
            {
                using (var www = new WWW(_url))
                {
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogWarningFormat("downloadAvatar error={0}", www.error);
                        yield break;
                    }
                    urlPicture.texture = www.texture;
                    urlPicture.enabled = true;
                }
            }
        }
    }
}
