/*
 * A serializable pair of a waypoint transform and a turn angle.
 */
using System;
using UnityEngine;

[Serializable]
public class CarWaypoint
{
    public Transform Waypoint;
    public float TurnAngle;
}
