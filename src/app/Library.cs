/*
 * Maps symbolic names to resource paths, loaded from a JSON config when the Library is built, and
 * loads assets through the resource manager. Prefabs are instantiated through the Zenject
 * container so that they get injection.
 */
using System.Collections.Generic;
using Engine;
using UnityEngine;
using Zenject;

namespace app
{
	/// <summary>
	/// Named art of the game: config/library.json maps a symbolic name to its resource path
	/// </summary>
	public class Library : ILibrary
	{
		private readonly Dictionary<string, string> _paths;
		private readonly IResourceManager _resourceManager;
		private readonly DiContainer _container;

		public Library(string configName, IResourceManager resourceManager, DiContainer container)
		{
			_resourceManager = resourceManager;
			_container = container;
			_paths = Utils.loadObjectFromJson<Dictionary<string, string>>(configName, resourceManager);
		}

		public bool isPathAvailable(string name)
		{
			return _paths.ContainsKey(name);
		}

		public Transform createMovieClip(string name)
		{
			return _container.InstantiatePrefab(createObject<GameObject>(name)).transform;
		}

		public T createObject<T>(string name) where T : UnityEngine.Object
		{
			string path;
			// A name missing from the config is used as the resource path itself.
			return _resourceManager.load<T>(_paths.TryGetValue(name, out path) ? path : name);
		}
	}
}
