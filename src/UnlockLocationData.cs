/*
 * Shows friend avatars on a location's stairs and reports taps on them. A release on the child
 * click receiver raises OnStairsClicked. refreshAvatarOnMap reads one entry of the user's unlocks,
 * whose keys map to per-slot lists, and fills the matching avatar slots. Friend slots get a gender
 * placeholder first, then imageLoad downloads the real picture over it.
 */
using Facebook.Unity;
using Models;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockLocationData : MonoBehaviour {
	mapLib.IUnlocksAll _unlockAll;
	public mapLib.IUnlocksAll unlockAll {
		set {
			_unlockAll = value;
		}
	}

	string _startUrl;
	public string startUrl {
		set {
			_startUrl = value;
		}
	}

	public GameObject arrow;
	public GameObject block;

	public GameObject[] friendsAvatars;

	[SerializeField] Texture2D _defaultCheffAvatar;
	[SerializeField] Texture2D _defaultAvatarBoy;
	[SerializeField] Texture2D _defaultAvatarGirl;
	[SerializeField] Texture2D _defaultAvatarChief;

	private ClickReciever clickListener;
	[HideInInspector] public Action OnStairsClicked;
	private Coroutine _imageLoadCoroutine;

	void Start() {
		clickListener = gameObject.GetComponentInChildren<ClickReciever>();
		clickListener.onClick.AddListener(onClickHandler);
	}

	private void OnDestroy() {
		if(clickListener!=null)
			clickListener.onClick.RemoveListener(onClickHandler);
		if (_imageLoadCoroutine != null) {
			StopCoroutine(_imageLoadCoroutine);
		}
	}

	private void onClickHandler(bool isDown, UnityEngine.EventSystems.PointerEventData eventData, object passedObject) {
		if (!isDown && OnStairsClicked != null)
			OnStairsClicked();
	}

	public void viewUpdate(bool isVisible) {
		gameObject.SetActive(isVisible);
	}

	public void refreshAvatarOnMap(int value) {
		// Runs only when value indexes an existing unlock entry; otherwise the avatars stay
		// unchanged.
		if(app.Game.instance.user.unlocks.Length>value) {
			var data = value == app.Game.instance.user.unlocks.Length ? app.Game.instance.user.unlocks[value - 1] : app.Game.instance.user.unlocks[value];

			if (data != null) {
				IDictionary dict = (IDictionary)data;

				foreach (string key in dict.Keys) {
					var friendsAvatar = (IList)dict[key];
					// Slot s maps to friendsAvatars[s], so each list must not exceed that array.
					for (int s = 0; s < friendsAvatar.Count; s++) {

						var item = data[key][s];

						switch (item.ToString()) {
							// "0" leaves the slot as is, "1" shows the default chef, anything else
							// is a friend id.
							case "0":
								break;
							case "1":
								friendsAvatars[s].GetComponentInChildren<RawImage>().texture = _defaultCheffAvatar;
								break;
							default:
								BaseUser bu = app.Game.instance.user.getAppFriend((string)item);
								if (bu != null) {
									// Unknown or empty gender falls back to the chief texture.
									friendsAvatars[s].GetComponentInChildren<RawImage>().texture = (bu.gender == "male") ? _defaultAvatarBoy : (bu.gender == "female") ? _defaultAvatarGirl : _defaultAvatarChief;
									createAvatar(friendsAvatars[s], bu.bigImageUrl);
								}
								break;
						}
					}
				}
			}
		}
	}

	void createAvatar(GameObject clip, string avatarLink) {
		RawImage avatar = clip.GetComponentInChildren<RawImage>(); 
		object[] args = new object[]{avatar, avatarLink };

		// Only the latest load is kept, and OnDestroy stops that one.
		_imageLoadCoroutine = StartCoroutine(imageLoad(args));
	}

	IEnumerator imageLoad(object[] parms) {
		RawImage img = (RawImage)parms[0];
		string link = (string)parms[1];

		if (string.IsNullOrEmpty(link)) {
			yield break;
		}

		using(WWW www = new WWW(link)) {
			// The image stays hidden during download and also after an error.
			img.enabled = false;

			yield return www;

			if(!string.IsNullOrEmpty(www.error)) {
				Debug.LogWarningFormat("downloadAvatar error={0}", www.error);
				yield break;
			}

			img.texture = www.texture;
			img.enabled = true;
		}
	}
}
