/*
 * Shows a user's avatar. update picks a placeholder texture by gender, and if the user has an
 * image URL it downloads that image with WWW to replace the placeholder.
 */
using System.Collections;
using Models;
using UnityEngine;
using UnityEngine.UI;

public class TBuildingAvatarData : MonoBehaviour
{
    public RawImage rawImage;
    public GameObject defaultAvatar;
    public GameObject myAvatar;

    public Texture2D defaultAvatarBoy;
    public Texture2D defaultAvatarGirl;
    public Texture2D defaultAvatarChief;

    private string _iconUrl;

    IEnumerator imageLoad() {
        // The image stays hidden during the download and after an error, and is shown only when a
        // texture arrives.
        rawImage.enabled = false;
        if (string.IsNullOrEmpty (_iconUrl)) {
            yield break;
        }
        using (WWW www = new WWW (_iconUrl)) {
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) {
                Debug.LogWarningFormat("downloadAvatar error={0}", www.error);
                yield break;
            }
            rawImage.texture = www.texture;
            rawImage.enabled = true;
        }
    }

    internal void update(BaseUser userData)
    {
        _iconUrl = userData.bigImageUrl;

        // defaultAvatar is shown for MUser users and myAvatar for all other kinds.
        defaultAvatar.SetActive(userData is MUser);
        myAvatar.SetActive(!(userData is MUser));

        rawImage.texture = userData.gender == "male" ? defaultAvatarBoy :
            userData.gender == "female" ? defaultAvatarGirl : 
            defaultAvatarChief;


        if (!string.IsNullOrEmpty (_iconUrl)) {
            StartCoroutine(imageLoad());
        }
    }
}
