/*
 * Stores one BuildingScale vector on a GameObject; it has no behaviour.
 */
using UnityEngine;

public class MapBuildingScaleHelper : MonoBehaviour
{
	public Vector3 BuildingScale;
}
