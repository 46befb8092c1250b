/*
 * Shows or hides the objects of a kitchen item's level.
 */
using System.Collections.Generic;
using UnityEngine;
using kitchenLib;

[System.Serializable]
public class ObjectsList {
    public GameObject[] Objects;
}

public class ItemSynchronize : MonoBehaviour
{
    [SerializeField]
    private List<ObjectsList> _levelObjects = new List<ObjectsList>();

    [SerializeField]
    private int _synchroId;

    private int _currentLevel = -1;
    private bool _active = false;

    public void Sync()
    {
        // The level is looked up once and cached; a failed lookup leaves -1, so the next call
        // tries again.
        if (_currentLevel == -1)
        {
            var item = TKitchen.instance.GetItem(_synchroId);
            if (item == null)
            {
                Debug.LogError("Can't find item on kitchen" + _synchroId + " ingridient name " + gameObject.name);
                return;
            }
            _currentLevel = item.CurrentLevel;
        }
        // Each call flips visibility, so calls alternate between showing and hiding, and the first
        // call shows.
        _active = !_active;
        for (int i = 0 ; i < _levelObjects[_currentLevel].Objects.Length ; i ++)
        {
            _levelObjects[_currentLevel].Objects[i].SetActive(_active);
        }
    }
}
