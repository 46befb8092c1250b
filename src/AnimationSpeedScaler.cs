using UnityEngine;

public class AnimationSpeedScaler : MonoBehaviour
{
	[SerializeField] private AnimationClip _clip;
	[SerializeField] public Animator _animator;

	private float floatValue;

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
		floatValue = _clip.length / needTime;
		_animator.SetFloat("Speed", floatValue);
	}

	public void SetAnimatorState(bool status)
	{
		if(_animator == null)
		{
			return;
		}
		_animator.SetFloat("Speed", (status) ? 0 : floatValue);
	}
}
