/*
 * Model of the player on the world map that holds her floor and position. It reports each change
 * as an OnChanged call with a field name and two values, which a view can subscribe to. Position
 * and visibility changes pass the old and new values. Tween starts pass the target and a
 * completion callback, and animation changes pass the direction and whether she moves.
 */
using System;
using Engine;
using UnityEngine;

/// <summary>
/// The girl walking on the world map: her floor, position and walk animation; the view follows OnChanged.
/// </summary>
public class TPlayer : IObservable
{
	public enum AnimationDirection
	{
		Left,
		Right,
		Up,
		Down,
		Idle
	}

	public const float PLAYER_FLOOR_OFFSET = 10f;

	private const string field_OnChangeAnimState = "OnChangeAnimState";
	public const string field_OnChangeVisibility = "OnChangeVisibility";
	private const string field_OnChangePosition = "OnChangePosition";
	private const string field_OnTweenStart = "OnTweenStart";

	public Action<string, object, object> OnChanged { get; set; }

	public int currentFloorID { get; set; }

	public Vector3 currentPosition { get; set; }

	private bool _isAvailable;
	public bool isAvailable
	{
		get { return _isAvailable; }
		set
		{
			bool oldValue = _isAvailable;
			_isAvailable = value;
			WindowModelHelper.safeCall(OnChanged, field_OnChangeVisibility, oldValue, value);
		}
	}

	public void updatePostion(Vector3 position)
	{
		Vector3 oldValue = currentPosition;
		currentPosition = position;
		WindowModelHelper.safeCall(OnChanged, field_OnChangePosition, oldValue, position);
	}

	public void startTween(Vector3 position, Action onComplete)
	{
		WindowModelHelper.safeCall(OnChanged, field_OnTweenStart, position, onComplete);
	}

	public void updateAnimDirection(AnimationDirection direction)
	{
		// The second value is false only for Idle, so the view can tell walking from standing.
		WindowModelHelper.safeCall(OnChanged, field_OnChangeAnimState, direction, direction != AnimationDirection.Idle);
	}
}
