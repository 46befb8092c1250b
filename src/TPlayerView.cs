/*
 * Shows the player character by switching between an idle and a walk child animator. It reacts to
 * TPlayer change events by animating, showing, moving or tweening the instance. connect subscribes
 * to OnChanged and OnDestroy unsubscribes. Horizontal positions are clamped to 75..950 before they
 * are applied.
 */
using System;
using DigitalRuby.Tween;
using Engine;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using utils;

public class TPlayerView : NestedPrefab
{
	/// <summary>
	/// Also injected, but only connect subscribes to OnChanged, and it replaces this reference.
	/// </summary>
	[Inject] private TPlayer _player;
	[Inject] private ILog _log;

	private const string ANIM_IDLE = "girl_lobby_idle";
	private const string ANIM_GO_LEFT = "girl_go_left";
	private const string ANIM_GO_RIGHT = "girl_go_right";
	private const string ANIM_WALK_LEFT = "girl_lobby_walk";

	private Animator girlWalkLeftAnimator;
	private Animator girlIdleAnimator;

	private void Start() {
		// Both children are found by name and start hidden; PlayIdleAnimation then shows only the
		// idle one.
		girlWalkLeftAnimator = (UnityAdapter.FindChildRecursive(transform, ANIM_WALK_LEFT)).GetComponent<Animator>();
		girlIdleAnimator = (UnityAdapter.FindChildRecursive(transform, ANIM_IDLE)).GetComponent<Animator>();
		girlIdleAnimator.enabled = false;
		girlIdleAnimator.gameObject.SetActive(false);
		girlWalkLeftAnimator.enabled = false;
		girlWalkLeftAnimator.gameObject.SetActive(false);
		PlayIdleAnimation();
	}

	private void PlayIdleAnimation(int frame = 1)
	{
		// Each switch disables one animator and enables the other, so only one pose is visible.
		if(girlWalkLeftAnimator != null) {
			girlWalkLeftAnimator.gameObject.SetActive(false);
			girlWalkLeftAnimator.enabled = false;
			}
		if(girlIdleAnimator != null) {
			girlIdleAnimator.gameObject.SetActive(true);
			girlIdleAnimator.enabled = true;
			}
	}

	private void PlayWalkAnimation(bool left, float speed = 1.5f)
	{
		if(girlIdleAnimator != null) {
			girlIdleAnimator.enabled = false;
			girlIdleAnimator.gameObject.SetActive(false);
			}
		if(girlWalkLeftAnimator != null) {
			// A single walk-left clip serves both directions: a negative X scale mirrors it to
			// face right.
			girlWalkLeftAnimator.transform.localScale = left ? Vector3.one : new Vector3(-1, 1, 1);
			girlWalkLeftAnimator.gameObject.SetActive(true);
			girlWalkLeftAnimator.enabled = true;
			}
		}

	private void setAnim(TPlayer.AnimationDirection direction, bool isPlaying = true)
	{
		switch(direction) {
			case TPlayer.AnimationDirection.Left:
				PlayWalkAnimation(true);
				break;
			case TPlayer.AnimationDirection.Right:
				PlayWalkAnimation(false);
				break;
			// Up and Down show the idle pose, the same as Idle.
			case TPlayer.AnimationDirection.Up:
			case TPlayer.AnimationDirection.Down:
				PlayIdleAnimation(0);
				break;
			case TPlayer.AnimationDirection.Idle:
				PlayIdleAnimation();
				break;
			}
	}

	public void stop()
	{
		// Only the idle animator is frozen; the walk animator keeps its state.
		girlIdleAnimator.enabled = false;
		}

	public void connect(TPlayer player)
	{
		_player = player;
		_player.OnChanged += OnChanged;
		}

	public void OnDestroy()
	{
		if(_player != null) {
			_player.OnChanged -= OnChanged;
			}
		}

	/// <summary>
	/// Payloads are packed by field name. For OnChangeAnimState the direction arrives in oldVal.
	/// For OnTweenStart, oldVal holds the target position and newVal the completion callback.
	/// </summary>
	private void OnChanged(string field, object oldVal, object newVal)
	{
		switch(field) {
			case "OnChangeAnimState":
				setAnim((TPlayer.AnimationDirection)oldVal, (bool)newVal);
				break;
			case "OnChangeVisibility":
				instance.SetActive((bool)newVal);
				break;
			case "OnChangePosition":
				var addPos = (Vector3)newVal;
				// E.g. x = 1000 is placed at 950.
				addPos.x = Mathf.Clamp(addPos.x, 75, 950);
				instance.transform.localPosition = addPos;
				break;
			case "OnTweenStart":
				useTween((Vector3)oldVal, (Action)newVal);
				break;

			}
		}

	private void useTween(Vector3 newPos, Action onCompleteCallbnack)
	{
		var curPos = instance.transform.localPosition;
		float timeToMove = 0.8f;

		newPos.x = Mathf.Clamp(newPos.x, 75, 950);
		// When the idle animator is off (walking), duration scales with distance at 0.8 s per 300
		// units: moving from 100 to 700 takes 600*0.8/300 = 1.6 s. Otherwise a fixed 0.8 s is
		// used.
		if(girlIdleAnimator != null && girlIdleAnimator.enabled == false) {
			timeToMove = Math.Abs(curPos.x - newPos.x) * timeToMove / 300;
			}

		// Both the update and the completion steps check instance, so a destroyed view is not
		// moved and its callback is skipped.
		instance.Tween("TPlayerView", curPos, newPos, timeToMove, TweenScaleFunctions.Linear, t => {
			if (instance != null) {
				instance.transform.localPosition = t.CurrentValue;
				}
			},
			t => {
				if (instance != null) {
					onCompleteCallbnack();
					}
				});
		}
	}
