/*
 * Window view that casts its presenter to the blocked-building popup presenter, throwing if it is
 * another type, and forwards close clicks to it.
 */
using Engine;
using Kitchen;
using UnityEngine;

public class BlockedBuildingView : MonoBehaviour, IWindowView {
    private IBlockedBuildingPopupPresenter _presenter;

    public GameObject getGameObject() => gameObject;
    
    public void init(IWindowPresenter presenter) => _presenter = (IBlockedBuildingPopupPresenter)presenter;
        
    public void OnCloseButtonClick() => _presenter.close();
}
