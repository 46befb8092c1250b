/*
 * Holds only a flag saying whether this object is the left hand.
 */
using UnityEngine;

public class GirlHandMarker : MonoBehaviour
{
    public bool IsLeft = false;
}
