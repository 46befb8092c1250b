using System.IO;
using System.Linq;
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
				// Built on first use, then shared by every test in this process.
				if (_container == null)
				{
					// A fresh data folder, so no save from an earlier run is read.
					var data = Path.Combine(Path.GetTempPath(), "kitchen-inprocess-" + System.Guid.NewGuid().ToString("N"));
					Headless.setDataPath(data);
					Headless.setResourcesPath(GameHost.resourcesFolder());
					var context = new GameObject("ProjectContext");
					_container = new DiContainer();
					var installer = context.AddComponent<ProjectInstaller>();
					// The installer's [Inject] members must be filled before it binds.
					_container.Inject(installer);
					installer.InstallBindings();
					// The game data as the data updater leaves it in the cache, read by every wrapper.
					var cache = _container.Resolve<Engine.Cache.IFileCache>();
					foreach (var file in Directory.GetFiles(Path.Combine(GameHost.resourcesFolder(), "defaultConfig")))
						cache.addFile(Path.GetFileName(file), File.ReadAllText(file), "1");
					foreach (var type in typeof(Xmls.XmlWrapper).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Xmls.XmlWrapper))))
					{
						var wrapper = _container.Resolve(type);
						(type.GetMethod("load") ?? type.GetMethod("Load")).Invoke(wrapper, null);
					}
				}
				return _container;
			}
		}
	}
}
