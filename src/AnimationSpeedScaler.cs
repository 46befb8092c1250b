/*
 * Sets the Animator "Speed" float so the clip fills a requested time, and pauses the animation by
 * setting that float to zero.
 */
using UnityEngine;

public class AnimationSpeedScaler : MonoBehaviour
{
	[SerializeField] private AnimationClip _clip;
	[SerializeField] public Animator _animator;

	private float _speed;

	public float ClipLength
	{
		get
		{
			return _clip.length;
		}
	}

	public void UpdateAnimatorSpeed(float needTime)
	{
		if(_animator == null)
		{
			return;
		}
		// For example, a 2 s clip with needTime 4 gives a speed of 0.5.
		_speed = _clip.length / needTime;
		_animator.SetFloat("Speed", _speed);
	}

	public void SetAnimatorState(bool status)
	{
		if(_animator == null)
		{
			return;
		}
		_animator.SetFloat("Speed", (status) ? 0 : _speed);
	}
}
