/*
 * Holds every part of one building and derives the main building's level as the average of the
 * other parts' levels. Init reads each part's level from a string map keyed by element id,
 * initialises the parts, and then sets up element 0 as the main building. UpdateMainBuilding
 * raises that element's level only when the average grows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using app;
using Kitchen;

public class BuildingUpgradeConfig : MonoBehaviour
{
    [SerializeField] private BuildingElement[] _elements;
    [SerializeField] private GameObject _backGround;
    [SerializeField] private int _buildingId;
    [SerializeField] private GameObject _upgradeItem;
    public GameObject UpgradeItem => _upgradeItem;
    /// <summary>
    /// True when any part, element 0 included, is above level 0.
    /// </summary>
    public bool HasIncome()
    {
        bool has = false;
        for (int i = 0; i < _elements.Length; i++)
        {
            if (_elements[i].Level > 0)
                has = true;
        }

        return has;
    }
    public int BuildingId => _buildingId;

    public BuildingElement this[int elementId] => Array.Find(_elements, element => element.ElementId == elementId);

    public BuildingElement[] Elements => _elements;


    public void Init(ILibrary library, Dictionary<string, string> elementsLevels, BuildingUpgradeView mainView = null, bool onMap = false)
    {
        for (int i = 0; i < _elements.Length; i++)
        {
            int level = 0;
            string element = _elements[i].ElementId.ToString();

            // Parts missing from the map, or a null map, start at level 0; int.Parse throws on
            // non-numeric text.
            if (elementsLevels != null && elementsLevels.ContainsKey(element))
            {
                level = int.Parse(elementsLevels[element]);
            }

            if (_elements[i].IsMainBuilding && PlayerPrefs.GetInt("mainBuildingUpgradeEffect") == BuildingId)
                level--;
            
            _elements[i].InitElement(library, mainView, level, onMap);
        }
        int levelMb = (int)GetMainBuildingLevel();
        if (PlayerPrefs.GetInt("mainBuildingUpgradeEffect") == BuildingId)
            levelMb--;
        // Element 0 must be the main building; a pending stored effect lowers its level by one so
        // the effect can be replayed.
        _elements[0].InitMainBuilding(levelMb);
            
        _backGround.SetActive(!onMap);
    }

    public void UpdateMainBuilding()
    {
        int mainBuildingLvl = (int)GetMainBuildingLevel();
        if(mainBuildingLvl > _elements[0].Level)
            _elements[0].UpdateElement(mainBuildingLvl);
    }

    public float GetMainBuildingLevel()
    {
        float summLevel = 0;

        for (int i = 1; i < _elements.Length; i++)
        {
            if (!_elements[i].IsMainBuilding)
                summLevel += _elements[i].Level;
        }
        // Divides by every part after index 0. Example: levels 1, 2, 2 give 5/3 ≈ 1.67, which
        // callers truncate to 1.
        return summLevel / (_elements.Length - 1);
    }
}
