using System.IO;
using UnityEngine;
using Xunit;
using Zenject;

namespace Kitchen.Tests
{
	// The game's services as ProjectInstaller binds them, in this process (the engine stand-in has one state, so these
	// tests go one at a time).
	[CollectionDefinition("in process", DisableParallelization = true)]
	public class InProcessCollection
	{
	}

	public static class InProcessGame
	{
		private static DiContainer _container;

		public static DiContainer container
		{
			get
			{
				if (_container == null)
				{
					var data = Path.Combine(Path.GetTempPath(), "kitchen-inprocess-" + System.Guid.NewGuid().ToString("N"));
					Headless.setDataPath(data);
					Headless.setResourcesPath(GameHost.resourcesFolder());
					var context = new GameObject("ProjectContext");
					_container = new DiContainer();
					var installer = context.AddComponent<ProjectInstaller>();
					_container.Inject(installer);
					installer.InstallBindings();
				}
				return _container;
			}
		}
	}
}
