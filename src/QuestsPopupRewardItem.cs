/*
 * Shows one reward's count and icon. Crystals and money load their sprite from the library by
 * name; any other reward type leaves the image sprite null.
 */
using Engine.Localization;
using Kitchen;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Models;
using app;

public class QuestsPopupRewardItem : MonoBehaviour
{
    [Inject] private readonly ILibrary _library;
    
    [SerializeField] private Text _rewardCount;
    [SerializeField] private Image _rewardImage;

    public void InitQuestsPopupRewardItem(QuestRewardData rewardData)
    {
        Sprite sprite = null;

        // Only these two reward types get an icon; a new type needs its own case here.
        switch (rewardData.QuestRewardType)
        {
            case QuestRewardType.crystals:
                sprite = _library.createObject<Sprite>("PicCrystal");
                break;
            case QuestRewardType.money:
                sprite = _library.createObject<Sprite>("hdmoney");
                break;
        }
        
        _rewardImage.sprite = sprite;
        _rewardCount.text = rewardData.QuestRewardCount.ToString();
    }
}
