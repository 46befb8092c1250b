using System;
using UnityEngine;

namespace Animations
{
	/// <summary>
	/// One animation of a character: its name and the animator that plays it.
	/// </summary>
	[Serializable]
	public class AnimatorInfo
	{
		public string name;
		public Animator animator;
	}
}
