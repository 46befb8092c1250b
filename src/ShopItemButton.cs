/*
 * Holds one Inspector-assigned GameObject, new_item; the component has no behaviour of its own.
 */
using UnityEngine;

public class ShopItemButton : MonoBehaviour
{
    public GameObject new_item;
}
