// Stand-in for Unity's assets and UnityEngine.Resources: text files and prefab recipes read from a folder, blank placeholder art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		public byte[] bytes { get; internal set; } = new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public class Texture : Object
	{
		public int width { get; protected set; } = 1;
		public int height { get; protected set; } = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
		internal Texture2D() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; } = new Texture2D(1, 1);
		public Rect rect { get; private set; } = new Rect(0, 0, 1, 1);
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Bounds bounds => new Bounds(Vector3.zero, rect.size / pixelsPerUnit);

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
	}

	public class Material : Object
	{
		public Material(Shader shader) { name = shader?.name; }
		internal Material() { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Gives a shader for any name, where Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Always 0 here, whatever the clip; Unity gives the clip's length in seconds.
		/// </summary>
		public float length => 0;
	}

	public class Font : Object { }

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		internal static string _folder = "Resources";
		private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
		private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		private static readonly Type[] _art = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Font), typeof(AnimationClip) };

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = loadPrefab(path);
				if (prefab != null) return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
				if (type != typeof(Object)) return null;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = findFile(path);
				if (file != null) return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
				return null;
			}
			// Art never comes back null here: a missing path gives a blank placeholder, where
			// Unity returns null.
			return placeholder(type, Path.GetFileName(path));
		}

		/// <summary>
		/// Always empty here; Unity returns every asset of the type under the folder.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object => new T[0];

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		/// <summary>
		/// Loads at once, so the request is done on return; Unity loads in the background.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type), _done = true };

		/// <summary>
		/// Frees nothing here, unlike Unity, which unloads the asset.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
		/// <summary>
		/// Done on return and frees nothing, where Unity unloads assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { _done = true };

		private static string findFile(string path)
		{
			string dir = Path.Combine(_folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(path);
			return Directory.GetFiles(dir, name + ".*").Where(f => !f.EndsWith(".prefab.json") && !f.EndsWith(".meta"))
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
		}

		// A blank stand-in for missing art (sprites, textures, sounds, materials, fonts).
		internal static Object placeholder(Type type, string name)
		{
			if (type.IsAbstract || !_art.Any(a => a.IsAssignableFrom(type))) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		internal static Type findType(string name)
		{
			if (!_types.TryGetValue(name, out Type t))
				_types[name] = t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
			return t;
		}

		// Builds (once) the inactive template object of the recipe <folder>/<path>.prefab.json.
		private static GameObject loadPrefab(string path)
		{
			if (_prefabs.TryGetValue(path, out GameObject cached) && cached != null) return cached;
			string file = Path.Combine(_folder, path + ".prefab.json");
			if (!File.Exists(file)) return null;
			JObject recipe = JObject.Parse(File.ReadAllText(file));
			GameObject go = newObject(Path.GetFileName(path), null);
			go._isAsset = true;
			var typePath = new HashSet<Type>();
			var added = new List<Component>();
			foreach (string typeName in recipe["components"]?.Values<string>() ?? new string[0])
			{
				Type t = findType(typeName);
				if (t == null) Debug.LogError("Prefab " + path + ": no type " + typeName);
				else
				{
					added.Add(go.AddComponent(t));
					typePath.Add(t);
				}
			}
			// Keys name a field of the recipe's components ("field") or of a named child's ("child/field").
			// "prefabs": {"field": "path" or ["path", ...]} points a field at the prefab(s) of other recipes.
			foreach (var pair in recipe["prefabs"] as JObject ?? new JObject())
				if (!pair.Key.Contains('/'))
					foreach (var (c, f) in fields(go, added, pair.Key)) f.SetValue(c, prefab(pair.Value, f.FieldType));
			foreach (Component c in added) fill(c, typePath);
			// "arrays": {"field": n} gives a serialized array (or List, which Unity serializes alike) field n blank placeholders.
			foreach (var pair in recipe["arrays"] as JObject ?? new JObject())
				foreach (var (c, f) in fields(go, added, pair.Key).Where(x => x.f.FieldType.IsArray || x.f.FieldType.IsGenericType && x.f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
				{
					Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
					Array items = Array.CreateInstance(et, (int)pair.Value);
					for (int i = 0; i < items.Length; i++)
					{
						if (!typeof(Component).IsAssignableFrom(et) && et != typeof(GameObject))
						{
							items.SetValue(placeholder(et, f.Name + i), i);
							continue;
						}
						GameObject holder = et == typeof(GameObject) ? newObject(f.Name + i, c.transform) : placeholder(c.gameObject, f.Name + i, et);
						items.SetValue(et == typeof(GameObject) ? holder : (object)holder.GetComponent(et), i);
						if (et != typeof(GameObject)) fill(holder.GetComponent(et), typePath);
					}
					f.SetValue(c, f.FieldType.IsArray ? items : Activator.CreateInstance(f.FieldType, items));
				}
			// "children": {"name" or "parent/name": ["Type", ...]} adds named children carrying components.
			foreach (var pair in recipe["children"] as JObject ?? new JObject())
			{
				string[] parts = pair.Key.Split('/');
				GameObject child = newObject(parts[parts.Length - 1], parts.Length == 1 ? go.transform : go.GetComponentsInChildren<Transform>(true).First(t => t.name == parts[0]));
				foreach (string typeName in pair.Value.Values<string>()) fill(child.AddComponent(findType(typeName)), typePath);
			}
			// "names": {"child": "name"} renames a placeholder child, as the prefab named it.
			foreach (var pair in recipe["names"] as JObject ?? new JObject())
				go.GetComponentsInChildren<Transform>(true).First(t => t.name == pair.Key).gameObject.name = (string)pair.Value;
			foreach (var pair in recipe["prefabs"] as JObject ?? new JObject())
				if (pair.Key.Contains('/'))
					foreach (var (c, f) in fields(go, added, pair.Key)) f.SetValue(c, prefab(pair.Value, f.FieldType));
			// "add": {"child": ["Type", ...]} gives a child the components its prefab carried (an animator on a placeholder).
			foreach (var pair in recipe["add"] as JObject ?? new JObject())
			{
				GameObject child = go.GetComponentsInChildren<Transform>(true).First(t => t.name == pair.Key).gameObject;
				foreach (string typeName in pair.Value.Values<string>())
					fill(child.AddComponent(findType(typeName)), typePath);
			}
			// "values": {"field": v} sets serialized fields; where an engine object is due (also inside lists and the game's
			// serializable classes), "@name" points at the recipe's object so named (the component of the type it carries).
			var refs = Newtonsoft.Json.JsonSerializer.Create(new Newtonsoft.Json.JsonSerializerSettings { Converters = { new ChildReference(go) } });
			foreach (var pair in recipe["values"] as JObject ?? new JObject())
				foreach (var (c, f) in fields(go, added, pair.Key)) f.SetValue(c, pair.Value.ToObject(f.FieldType, refs));
			if (recipe["onClick"] is JObject clicks && added.Count > 0)
			{
				foreach (var pair in clicks)
				{
					GameObject target = pair.Key == "" || pair.Key == go.name ? go
						: go.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == pair.Key)?.gameObject ?? placeholder(go, pair.Key, typeof(UI.Button));
					UI.Button button = target.GetComponent<UI.Button>() ?? target.AddComponent<UI.Button>();
					// The method is the view's, or that of a component of the child or of a parent (a list item's own handler);
					// "method(text)" gives the call a static string argument.
					string[] call = ((string)pair.Value).TrimEnd(')').Split('(');
					Component handler = null;
					for (Transform t = target.transform; t != null && handler == null; t = t.parent)
						handler = t.GetComponents<Component>().FirstOrDefault(c => c.GetType().GetMethod(call[0]) != null);
					button.onClick.addPersistent(handler ?? added[0], call[0], call.Length > 1 ? call[1] : null);
				}
			}
			// "parents": {"child": "panel"} nests a child in the named child, or in a new panel (an Image), as the prefab did.
			foreach (var pair in recipe["parents"] as JObject ?? new JObject())
			{
				Transform panel = go.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == (string)pair.Value);
				if (panel == null)
				{
					panel = newObject((string)pair.Value, go.transform).transform;
					panel.gameObject.AddComponent<UI.Image>();
				}
				go.GetComponentsInChildren<Transform>(true).First(t => t.name == pair.Key).SetParent(panel, false);
			}
			// "inactive": ["child", ...] leaves the named children inactive, as the prefab saved them.
			foreach (string name in recipe["inactive"]?.Values<string>() ?? new string[0])
				go.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject.SetActive(false);
			return _prefabs[path] = go;
		}

		private class ChildReference : Newtonsoft.Json.JsonConverter
		{
			private readonly GameObject _root;
			public ChildReference(GameObject root) { _root = root; }
			public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
			public override bool CanWrite => false;
			public override void WriteJson(Newtonsoft.Json.JsonWriter w, object v, Newtonsoft.Json.JsonSerializer s) => throw new NotSupportedException();
			public override object ReadJson(Newtonsoft.Json.JsonReader r, Type t, object existing, Newtonsoft.Json.JsonSerializer s)
			{
				if (!(r.Value is string name) || !name.StartsWith("@")) return null;
				GameObject named = _root.GetComponentsInChildren<Transform>(true).First(x => x.name == name.Substring(1)).gameObject;
				return t == typeof(GameObject) ? named : (object)named.GetComponent(t);
			}
		}

		private static IEnumerable<(Component c, System.Reflection.FieldInfo f)> fields(GameObject go, List<Component> added, string key)
		{
			// "child/.../field": the field of a child found down that path of names.
			string[] parts = key.Split('/');
			GameObject owner = go;
			for (int i = 0; i < parts.Length - 1; i++)
				owner = owner.GetComponentsInChildren<Transform>(true).First(t => t.name == parts[i]).gameObject;
			var owners = parts.Length == 1 ? added : owner._components.ToList();
			foreach (Component c in owners)
			{
				var f = Headless.serializedFields(c.GetType(), false).FirstOrDefault(x => x.Name == parts[parts.Length - 1]);
				if (f != null) yield return (c, f);
			}
		}

		private static object prefab(JToken paths, Type type)
		{
			if (!type.IsArray) return Load((string)paths, type);
			string[] all = paths.Values<string>().ToArray();
			Array items = Array.CreateInstance(type.GetElementType(), all.Length);
			for (int i = 0; i < all.Length; i++) items.SetValue(Load(all[i], type.GetElementType()), i);
			return items;
		}

		private static GameObject newObject(string name, Transform parent)
		{
			Headless._building = true;
			var go = new GameObject(name);
			Headless._building = false;
			go.transform.SetParent(parent, false);
			return go;
		}

		// A child object carrying a component of the type; a button or toggle gets the Image that Unity's UI menu gives one.
		private static GameObject placeholder(GameObject parent, string name, Type component)
		{
			GameObject holder = newObject(name, parent.transform);
			if (typeof(UI.Selectable).IsAssignableFrom(component)) holder.AddComponent<UI.Image>();
			holder.AddComponent(component);
			return holder;
		}

		// Fills each empty serialized field of an engine-object type with a blank placeholder, without looping.
		private static void fill(Component c, HashSet<Type> path) => fill(c, c.gameObject, path);

		private static void fill(object c, GameObject owner, HashSet<Type> path)
		{
			foreach (var f in Headless.serializedFields(c.GetType(), false))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(c);
				if (value == null && !typeof(Object).IsAssignableFrom(ft))
				{
					// Unity's deserialization never leaves a serialized string, array, list or class null.
					object created = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft, true);
					f.SetValue(c, created);
					// A nested serialized class of the game's gets its engine-object fields filled on the same object.
					if (ft.IsClass && ft.Assembly != typeof(object).Assembly && !ft.IsArray && path.Add(ft))
					{
						fill(created, owner, path);
						path.Remove(ft);
					}
					continue;
				}
				// A serializable struct of the game's is filled the same way (in its box, then stored back).
				if (ft.IsValueType && ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly != typeof(Object).Assembly && path.Add(ft))
				{
					fill(value, owner, path);
					f.SetValue(c, value);
					path.Remove(ft);
					continue;
				}
				if (!typeof(Object).IsAssignableFrom(ft) || value as Object != null) continue;
				if (ft == typeof(GameObject)) f.SetValue(c, newObject(f.Name, owner.transform));
				else if (typeof(Component).IsAssignableFrom(ft))
				{
					if (ft.IsAbstract || path.Contains(ft)) continue;
					Component child = placeholder(owner, f.Name, ft).GetComponent(ft);
					f.SetValue(c, child);
					path.Add(ft);
					fill(child, path);
					path.Remove(ft);
				}
				else f.SetValue(c, placeholder(ft, f.Name));
			}
		}
	}

	public class AssetBundle : Object
	{
		/// <summary>
		/// Any existing file gives a bundle and the request is done on return; Unity reads the file
		/// as a bundle and gives null for one that is not.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) =>
			new AssetBundleCreateRequest { assetBundle = File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null, _done = true };

		// Bundles carry no content here: an asset asked of one is missing.
		public Object LoadAsset(string name) => null;
		public T LoadAsset<T>(string name) where T : Object => null;
		/// <summary>
		/// Done on return with no asset, unlike Unity, which loads the named asset.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest { _done = true };
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
