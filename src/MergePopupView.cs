/*
 * View for the progress-merge popup, showing the online progress next to the local one and closing
 * with the player's choice. init must run first to store the presenter that both buttons close
 * through.
 */
using Engine;
using mapLib;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MergePopupView : MonoBehaviour, IWindowView
{
    [SerializeField] private MergePopupItem _localMergeItem;
    [SerializeField] private MergePopupItem _onlineMergeItem;

    [Inject] private TMapNavigator _mapNavigator;

    private Kitchen.IMergePopupPresenter _presenter;

    public GameObject getGameObject()
    {
        return gameObject;
    }

    public void init(Engine.IWindowPresenter presenter)
    {
        _presenter = (Kitchen.IMergePopupPresenter)presenter;
    }

    public void InitMergePanel(Kitchen.MergePopupData onlineMergeData)
    {
        _onlineMergeItem.SetMergeItemData(onlineMergeData);

        // The local side is built from the current user's max open level, the navigator's current
        // map, gold and money.
        _localMergeItem.SetMergeItemData(new Kitchen.MergePopupData()
        {
            CurrentLevel = app.Game.instance.user.maxOpenLevelId,
            CurrentLocation = _mapNavigator.currentMapId,
            GoldAmount = app.Game.instance.user.gold,
            PremAmount = app.Game.instance.user.money,
        });
    }

    public void UseLocalProgress()
    {
        // The result strings are the values the presenter is closed with.
        _presenter.close("RESULT_LOCAL");
    }

    public void UseOnlineProgress()
    {
        _presenter.close("RESULT_ONLINE");
    }
}
