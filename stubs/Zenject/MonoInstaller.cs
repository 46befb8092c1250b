// Stand-in for Zenject's MonoInstaller and the kernel that ticks ITickables each frame.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
	public class MonoInstallerBase : MonoBehaviour
	{
		[Inject] protected DiContainer Container { get; set; }

		public virtual void InstallBindings()
		{
		}
	}

	public class MonoInstaller : MonoInstallerBase
	{
	}

	// Lives on a hidden DontDestroyOnLoad object; the frame loop calls its Update.
	internal class TickableKernel : MonoBehaviour
	{
		internal readonly List<ITickable> tickables = new List<ITickable>();

		private void Update()
		{
			for (int i = 0; i < tickables.Count; i++)
			{
				tickables[i].Tick();
			}
		}
	}
}
