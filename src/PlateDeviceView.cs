/*
 * Shows a plate device at the connected item's level, where each slot is a dish plate. Init turns
 * on that level and initializes each non-null plate with this view, whose Id the plate uses to
 * load its recipes.
 */
using UnityEngine;
using kitchenLib;
using itemsLib;

[System.Serializable]
public class PlateItemLevel
{
    public GameObject Device;
    public CompleteDishView[] Slots;
}
public class PlateDeviceView : BaseItemView
{
    [SerializeField]
    private PlateItemLevel[] _levels;
    private PlateItemLevel _currentLevel;
    public int SlotCount
    {
        get
        {
            return _currentLevel.Slots.Length;
        }
    }

    public int IngridientsOnFirstPlate()
    {
        // Counts the ingredients on the plate at index 0 of the current level.
        return _currentLevel.Slots[0].IngridientsOnPlate();
    }
    public CompleteDishView this[int index]
    {
        get
        {
            return _currentLevel.Slots[index];
        }
    }
    public override void Init()
    {
        _currentLevel = _levels[_item.CurrentLevel];
        _currentLevel.Device.SetActive(true);
        for (int i = 0; i < _currentLevel.Slots.Length; ++i)
        {
            var slot = _currentLevel.Slots[i];
            if (slot != null)
            {
                slot.Init (this);    
            }
        }
    }

    public override void Connect(TItem itemDevice)
    {
        _item = itemDevice;
        Init();
    }
}
