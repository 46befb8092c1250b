/*
 * Shows one extra bundle reward. The reward's "item" id finds a booster entry in the game XML, and
 * that entry's "pic" key loads the sprite. The count shows as "X" plus the reward's "count"
 * attribute, for example "X3".
 */
using app;
using UnityEngine;
using UnityEngine.UI;
using Xmls;
using Zenject;
using utils;
using System.Xml;

namespace Kitchen
{
    public class BundleRewardItemView : MonoBehaviour
    {
        [Inject]
        private readonly ILibrary _library;

        [Inject]
        private readonly GameXmlWrapper _gameXml;

        [SerializeField]
        private Image _rewardImage;

        [SerializeField]
        private Text _rewardCount;

        public void InitBundleRewardItem(XmlNode reward)
        {
            var booster = _gameXml.getBoosterItem(XmlDataAdapter.attrAsInt(reward, "item", false));
            _rewardImage.sprite = _library.createObject<Sprite>(XmlDataAdapter.attrAsString(booster, "pic"));
            _rewardCount.text = "X" + XmlDataAdapter.attrAsString(reward, "count");
        }
    }
}
