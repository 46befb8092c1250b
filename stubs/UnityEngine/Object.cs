// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour (headless hierarchy).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		private static int _nextId;
		private readonly int _id = ++_nextId;
		internal bool _destroyed;
		private string _name = "";

		public virtual string name { get => _name; set => _name = value; }
		// Nothing is saved with a scene here: the flags are only kept.
		public HideFlags hideFlags { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a._destroyed, bn = b is null || b._destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;
		public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && _destroyed;
		public override int GetHashCode() => _id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Headless.destroyLater(obj, t);
		public static void DestroyImmediate(Object obj) => Headless.destroyNow(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// Unity accepts only root objects here and warns otherwise, while this stub marks the
			// root of whatever object it is given.
			if (go != null) go.transform.root.gameObject._dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Headless.instantiate(original, null, true);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Headless.instantiate(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Headless.instantiate(original, parent, worldPositionStays);
		public static Object Instantiate(Object original) => Headless.instantiate(original, null, true);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var res = new List<Object>();
			foreach (GameObject go in Headless.sceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) res.Add(go);
				foreach (Component c in go._components)
					if (type.IsInstanceOfType(c)) res.Add(c);
			}
			return res.ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _gameObject;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject?.transform;
		public override string name { get => _gameObject?.name; set => _gameObject.name = value; }
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
		public bool CompareTag(string t) => _gameObject.CompareTag(t);

		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => _gameObject.SendMessageUpwards(methodName, value, options);
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && _gameObject != null && _gameObject.activeInHierarchy && mb._awoken)
					mb.callMessage(value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroy;
		internal bool _isAsset;
		private Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// Every object gets a RectTransform, where Unity's new GameObject gets a plain
			// Transform.
			_transform = new RectTransform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (!Headless._building) Headless.register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string t) => tag == t;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && !_destroyed && (_transform.parent == null ? !_isAsset : _transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			if (!value && was) Headless.deactivating(this);
			_activeSelf = value;
			if (value && activeInHierarchy) Headless.activated(this);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in Headless.sceneObjects())
				{
					if (root.transform.parent != null || root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Headless.sceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>
		/// DisallowMultipleComponent is not checked, so a second such component is added where
		/// Unity refuses it.
		/// </summary>
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return _transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			if (c is MonoBehaviour mb && activeInHierarchy) Headless.awaken(mb);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var res = new List<T>();
			collect(this, res, includeInactive);
			return res.ToArray();
		}

		private static void collect<T>(GameObject go, List<T> res, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			res.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform._children.ToArray()) collect(child.gameObject, res, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			for (Transform t = _transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject._components.ToArray())
					if (c is MonoBehaviour mb && mb.callMessage(methodName, value)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		/// <summary>
		/// Header, Range and Tooltip drop their arguments, where Unity keeps them in public fields
		/// (header, min and max, tooltip).
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TextAreaAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class DisallowMultipleComponent : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// Only the one-type form exists here, while Unity's RequireComponent also takes two or
		/// three types (m_Type1, m_Type2).
		/// </summary>
		public Type m_Type0;
		public RequireComponent(Type type) { m_Type0 = type; }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
