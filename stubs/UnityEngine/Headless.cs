// Stand-in for the Unity player loop: the frame loop the host drives, object registry, activation, cloning, destruction, text screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Headless
	{
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<(Object obj, float at)> _toDestroy = new List<(Object, float)>();
		private static readonly List<Invocation> _invokes = new List<Invocation>();
		internal static readonly List<AsyncOperation> _operations = new List<AsyncOperation>();
		internal static bool _building;

		private class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float at, repeat;
		}

		/// <summary>Sets the folder under which persistentDataPath, temporaryCachePath etc. live.</summary>
		public static void setDataPath(string folder) => Application._dataFolder = folder;

		/// <summary>Sets the folder that holds what Unity's Assets/Resources held.</summary>
		public static void setResourcesPath(string folder) => Resources._folder = folder;

		/// <summary>Registers how the scene of this name creates its root objects.</summary>
		public static void registerScene(string name, Action build) => SceneManagement.SceneManager._scenes[name] = build;

		/// <summary>Runs frames of 1/30 s for the given simulated seconds.</summary>
		public static void run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 30); i > 0; i--) step(1f / 30);
		}

		/// <summary>Runs one frame: Start, Update, invokes, coroutines, LateUpdate, end of frame, destruction.</summary>
		public static void step(float deltaTime)
		{
			Time.advance(deltaTime);
			Web.settle();
			foreach (AsyncOperation op in _operations.ToArray())
				if (op.tick()) _operations.Remove(op);
			foreach (MonoBehaviour mb in behaviours())
			{
				if (mb._started || !mb.isActiveAndEnabled) continue;
				mb._started = true;
				mb.callMessage("Start");
			}
			foreach (MonoBehaviour mb in behaviours())
				if (mb._started && mb.isActiveAndEnabled) mb.callMessage("Update");
			foreach (Invocation inv in _invokes.ToArray())
			{
				if (inv.at > Time.time) continue;
				if (inv.repeat < 0) _invokes.Remove(inv);
				else inv.at += Math.Max(inv.repeat, 0.0001f);
				if (inv.target == null) _invokes.Remove(inv);
				else if (inv.target.isActiveAndEnabled || inv.repeat < 0) inv.target.callMessage(inv.method);
			}
			Coroutine.resumeAll(false);
			foreach (MonoBehaviour mb in behaviours())
				if (mb._started && mb.isActiveAndEnabled) mb.callMessage("LateUpdate");
			Coroutine.resumeAll(true);
			foreach (var d in _toDestroy.ToArray())
			{
				if (d.at > Time.time) continue;
				_toDestroy.Remove(d);
				destroyNow(d.obj);
			}
		}

		/// <summary>Sends OnApplicationPause(paused) to every awake behaviour.</summary>
		public static void pause(bool paused) => broadcast("OnApplicationPause", paused);

		/// <summary>Sends OnApplicationQuit to every awake behaviour.</summary>
		public static void quit() => broadcast("OnApplicationQuit", null);

		private static void broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours())
				if (mb._awoken) mb.callMessage(message, arg);
		}

		internal static IEnumerable<GameObject> sceneObjects() => _objects.Where(g => !g._destroyed).ToArray();

		internal static IEnumerable<GameObject> roots() => sceneObjects().Where(g => g.transform.parent == null);

		private static List<MonoBehaviour> behaviours() =>
			sceneObjects().SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();

		internal static void register(GameObject go) => _objects.Add(go);

		internal static void addInvoke(MonoBehaviour target, string method, float time, float repeat) =>
			_invokes.Add(new Invocation { target = target, method = method, at = Time.time + time, repeat = repeat });

		internal static void cancelInvoke(MonoBehaviour target, string method) =>
			_invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));

		// Awake (once), then OnEnable: called for a behaviour whose object has become active.
		internal static void awaken(MonoBehaviour mb)
		{
			mb._awoken = true;
			mb.callMessage("Awake");
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb._destroyed) mb.callMessage("OnEnable");
		}

		// The object has just become active in the hierarchy: wake or enable its behaviours and its children's.
		internal static void activated(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go._components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is Animator animator && animator.enabled) animator.played();
				if (!(c is MonoBehaviour mb) || mb._destroyed) continue;
				if (!mb._awoken) awaken(mb);
				else if (mb.enabled) mb.callMessage("OnEnable");
			}
			foreach (Transform child in go.transform._children.ToArray()) activated(child.gameObject);
		}

		// The object is about to become inactive in the hierarchy: disable its behaviours and stop their coroutines.
		internal static void deactivating(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Transform child in go.transform._children.ToArray()) deactivating(child.gameObject);
			foreach (Component c in go._components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || !mb._awoken) continue;
				Coroutine.stopWhere(co => co._owner == mb);
				if (mb.enabled) mb.callMessage("OnDisable");
			}
		}

		internal static void destroyLater(Object obj, float t)
		{
			if (obj != null) _toDestroy.Add((obj, Time.time + t));
		}

		internal static void destroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				deactivating(go);
				go._activeSelf = false;
				foreach (Transform child in go.transform._children.ToArray()) destroyNow(child.gameObject);
				foreach (Component c in go._components.ToArray()) destroyComponent(c);
				go.transform._destroyed = true;
				go.transform.parent?._children.Remove(go.transform);
				_objects.Remove(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is silently ignored here; Unity logs an error saying a
				// Transform can't be destroyed and the GameObject should be destroyed instead.
				if (c is Transform) return;
				if (c is MonoBehaviour mb && mb._awoken && mb.isActiveAndEnabled) mb.callMessage("OnDisable");
				destroyComponent(c);
				c.gameObject._components.Remove(c);
			}
			obj._destroyed = true;
		}

		private static void destroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Coroutine.stopWhere(co => co._owner == mb);
				_invokes.RemoveAll(i => i.target == mb);
				if (mb._awoken) mb.callMessage("OnDestroy");
			}
			c._destroyed = true;
		}

		// Deep-clones the object's hierarchy and serialized fields, re-pointing references inside the clone.
		internal static Object instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return cloneAsset(original);
			var map = new Dictionary<Object, Object>();
			GameObject clone = cloneTree(src, map);
			clone.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c) copyFields(c, pair.Value, map, 0);
			foreach (GameObject g in map.Values.OfType<GameObject>()) register(g);
			clone._isAsset = false;
			if (parent != null)
			{
				clone.transform.SetParent(parent, worldPositionStays);
				if (!parent.gameObject.activeInHierarchy) return map[original];
			}
			activated(clone);
			return map[original];
		}

		private static Object cloneAsset(Object original)
		{
			var res = (Object)Activator.CreateInstance(original.GetType(), true);
			copyFields(original, res, new Dictionary<Object, Object>(), 0);
			res.name = original.name + "(Clone)";
			return res;
		}

		private static GameObject cloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			_building = true;
			var go = new GameObject(src.name) { _isAsset = true, _activeSelf = src._activeSelf, tag = src.tag };
			_building = false;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc._gameObject = go;
				go._components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform._children)
			{
				GameObject cc = cloneTree(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
				cc._isAsset = false;
			}
			return go;
		}

		internal static IEnumerable<FieldInfo> serializedFields(Type type, bool all)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && serializable(f.FieldType))
						yield return f;
		}

		private static bool serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && serializable(t.GetElementType());
			// Element types are checked recursively, so List<List<int>> or an array of lists
			// passes here; Unity does not serialize a list or array whose elements are themselves
			// lists or arrays.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.IsValueType && t.Assembly == typeof(Headless).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		private static void copyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			bool own = src.GetType().Assembly == typeof(Headless).Assembly;
			foreach (FieldInfo f in serializedFields(src.GetType(), own))
				f.SetValue(dst, copyValue(f.GetValue(src), map, depth));
		}

		private static object copyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(copyValue(a.GetValue(i), map, depth), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(copyValue(e, map, depth));
					return nl;
			}
			Type t = v.GetType();
			// Past depth 7 a nested class instance is returned as is, so the clone shares it with
			// the original; Unity's serializer copies nested classes down to a depth of 10.
			if (t.IsValueType && (t.IsPrimitive || t.IsEnum || t.Assembly == typeof(Headless).Assembly) || depth > 7) return v;
			object res = Activator.CreateInstance(t, true);
			copyFields(v, res, map, depth + 1);
			return res;
		}

		/// <summary>The active hierarchy under the UI as text: names indented by depth, Text contents, [Button] for active buttons.</summary>
		public static string screenText()
		{
			var sb = new StringBuilder();
			foreach (GameObject root in roots())
				if (root.activeInHierarchy) describe(root, 0, sb);
			return sb.ToString();
		}

		private static void describe(GameObject go, int depth, StringBuilder sb)
		{
			sb.Append(new string(' ', depth * 2)).Append(go.name);
			foreach (Component c in go._components)
			{
				if (c is Text t && t.enabled && !string.IsNullOrEmpty(t.text)) sb.Append(" \"").Append(t.text.Replace("\n", "\\n")).Append('"');
				if (c is InputField f && !string.IsNullOrEmpty(f.text)) sb.Append(" [Input \"").Append(f.text).Append("\"]");
				if (c is Button b && b.isActiveAndEnabled && tappable(go)) sb.Append(" [Button]");
				if (c is Toggle tg && tg.isActiveAndEnabled) sb.Append(tg.isOn ? " [Toggle on]" : " [Toggle off]");
			}
			sb.AppendLine();
			foreach (Transform child in go.transform._children)
				if (child.gameObject.activeInHierarchy) describe(child.gameObject, depth + 1, sb);
		}

		/// <summary>Presses the active Button of the active object so named, or sends pointer down/up/click to its handlers; false if none.
		/// The name may be a path of names down from a parent ("Door(Clone)3/_touchArea"), where "Name3" is the third of the
		/// same-named active siblings as the screen lists them.</summary>
		public static bool click(string name)
		{
			GameObject[] named = find(name).Where(tappable).ToArray();
			GameObject go = named.LastOrDefault(g => g.GetComponent<Button>() is Button b && b.isActiveAndEnabled) ?? named.LastOrDefault();
			if (go == null) return false;
			var data = new PointerEventData(EventSystem.current) { pointerPress = go, position = go.transform.position };
			data.pointerCurrentRaycast = new RaycastResult { gameObject = go };
			bool handled = false;
			foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) handled |= send(() => h.OnPointerDown(data));
			foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) handled |= send(() => h.OnPointerUp(data));
			foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) handled |= send(() => h.OnPointerClick(data));
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) handled |= mb.callMessage("OnMouseDown") | mb.callMessage("OnMouseUp");
			return handled;
		}

		/// <summary>A long tap: pointer down on the active object so named, frames for the seconds held, pointer up (no click); false if none.</summary>
		public static bool hold(string name, float seconds)
		{
			GameObject go = find(name).Where(tappable).LastOrDefault();
			if (go == null) return false;
			var data = new PointerEventData(EventSystem.current) { pointerPress = go, position = go.transform.position };
			data.pointerCurrentRaycast = new RaycastResult { gameObject = go };
			foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) send(() => h.OnPointerDown(data));
			run(seconds);
			foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) send(() => h.OnPointerUp(data));
			return true;
		}

		private static IEnumerable<GameObject> find(string path)
		{
			string[] names = path.Split('/');
			IEnumerable<GameObject> found = sceneObjects().Where(g => g.activeInHierarchy && isNamed(g, names[0]));
			foreach (string name in names.Skip(1))
				found = found.SelectMany(p => p.transform._children.Select(t => t.gameObject).Where(g => g.activeInHierarchy && isNamed(g, name))).ToArray();
			return found;
		}

		// The object's own name, or its name and its place (from 1) among its same-named active siblings.
		private static bool isNamed(GameObject go, string name)
		{
			string bare = name.TrimEnd("0123456789".ToCharArray());
			if (go.name == name || go.name != bare || bare == name) return go.name == name;
			IEnumerable<Transform> siblings = go.transform.parent?._children ?? roots().Select(g => g.transform);
			return siblings.Select(t => t.gameObject).Where(g => g.name == bare && g.activeInHierarchy).ToList().IndexOf(go) + 1 == int.Parse(name.Substring(bare.Length));
		}

		// As Unity's raycast: an object that has graphics takes a tap only through an enabled one (a hidden flag takes none).
		private static bool tappable(GameObject go)
		{
			Graphic[] graphics = go.GetComponentsInChildren<Graphic>();
			return graphics.Length == 0 || graphics.Any(g => g.enabled);
		}

		// Runs one event handler; an exception is logged, as the event system does.
		private static bool send(Action handler)
		{
			try
			{
				handler();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}
	}
}
