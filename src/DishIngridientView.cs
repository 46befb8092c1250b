/*
 * Shows an ingredient's look for its kitchen item's level: Init finds the item by _synchroId and
 * turns on the level object at that index, so _ingridientLevels needs one entry per level.
 */
using UnityEngine;
using kitchenLib;
using itemsLib;

public class DishIngridientView : MonoBehaviour
{
    [SerializeField]
    private int _synchroId;
    public int PlateIngridientId;
    [SerializeField]
    private IngridientItemLevel[] _ingridientLevels;
    private IngridientItemLevel _currentLevel;
    public void Init()
    {
        var ingridientItem = TKitchen.instance.GetItem(_synchroId);
        if (ingridientItem == null)
        {
            Debug.LogError("Can't find item on kitchen" + _synchroId + " ingridient name " + gameObject.name);
        }
        _currentLevel = _ingridientLevels[ingridientItem.CurrentLevel];
        _currentLevel.LevelObject.SetActive(true);
    }
}
