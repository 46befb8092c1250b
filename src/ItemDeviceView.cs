/*
 * Shows a cooking device at the connected item's level. Connect stores the item, and Init turns on
 * that level's object and gives this view to each non-null slot. SlotCount and GetSlot read the
 * current level, so Connect must run first.
 */
using itemsLib;
using kitchenLib;
using UnityEngine;

[System.Serializable]
public class AnimConfig
{
    public int itemId;
    public string animatorName;
}

[System.Serializable]
public class DeviceItemLevel
{
    public GameObject Device;
    public DeviceItemSlot[] Slots;
}

public class ItemDeviceView : BaseItemView
{
    [SerializeField]
    private DeviceItemLevel[] _levels;
    private DeviceItemLevel _currentLevel;

    // This field is for correct giving
    public bool StartGive;

    public override int SlotCount()
    {
        return _currentLevel.Slots.Length;
    }

    public DeviceItemSlot GetSlot(int index)
    {
        return _currentLevel.Slots[index];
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
                slot.Init(this);    
            }
        }
    }

    public override void Connect(TItem itemDevice)
    {
        _item = itemDevice;
        Init();
    }
}
