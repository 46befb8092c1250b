/*
 * Scene-side kitchen layout data: detail objects tied to a min and max activation level, a parent
 * transform, item and device views, a trash can and guest ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class KitchenConfig : MonoBehaviour {

    public KitchenViewLevelDetails[] Details;
    public Transform KitchenDetailsParent;
    public List<ItemView> Items;
    public List<BaseItemView> Devices;
    public GameObject TrashCan;
    public List<int> GuestsID;
}

/// <summary>
/// One level range paired with the detail object that belongs to it.
/// </summary>
[System.Serializable]
public class KitchenViewLevelDetails
{
    public int ActivationLevelMin;
    public int ActivationLevelMax;
    public GameObject Deteails;
}
