/*
 * Shows a dish or ingredient item at its kitchen level and passes clicks and state changes to it.
 * Connect stores the item and then runs Init, which turns on the level object; SetDishState needs
 * that level to be set already.
 */
using itemsLib;
using kitchenLib;
using UnityEngine;

[System.Serializable]
public class IngridientItemLevel
{
    public GameObject LevelObject;
    public ItemIngredientState ItemState;
}

public class ItemView : BaseItemView
{
    public bool MouseEnabled { set; get; }
    public int CookDeviceId
    {
        get { return _cookDeviceId; }

        private set { _cookDeviceId = value; }
    }
    public bool AdditionalIngridient;

    [SerializeField]
    private int _cookDeviceId;

    [SerializeField]
    private ClickReciever _clickReciever;
    [SerializeField]
    private IngridientItemLevel[] _ingridientLevels;
    private IngridientItemLevel _currentLevel;

    public void Init()
    {
        if (_clickReciever != null)
        {
            // A click reaches the item only on press down and while MouseEnabled. Each Init call
            // adds another listener.
            _clickReciever.onClick.AddListener((isDown, evt, obj) => {
                if (isDown && MouseEnabled)
                    _item.clicked();
            });
        }
        _currentLevel = _ingridientLevels[_item.CurrentLevel];
        _currentLevel.LevelObject.SetActive(true);
    }

    public void Connect(TItem item)
    {
        _item = item;
        Init();
    }

    public void SetDishState(IngridientState state)
    {
        _currentLevel.ItemState.SwitchState(state);
    }
}
