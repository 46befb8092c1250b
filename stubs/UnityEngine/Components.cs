// Stand-in for Unity's built-in components (Camera, Canvas, CanvasGroup, Animator, AudioSource, renderers, 2D physics), holding their values headless.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main =>
			Headless.sceneObjects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public float orthographicSize { get; set; } = 5f;

		private float unitsPerPixel => 2f * orthographicSize / Screen.height;

		/// <summary>
		/// Every camera is treated as orthographic and centred on its position: with Screen.height
		/// 1000 and orthographicSize 5, one pixel is 0.01 units, so a point 100 pixels right of
		/// centre lies 1 unit right; Unity also handles perspective.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Canvas : Behaviour
	{
		/// <summary>
		/// Nothing is rebuilt here, unlike Unity, which updates canvas layouts.
		/// </summary>
		public static void ForceUpdateCanvases() { }
		public bool overrideSorting { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public struct AnimatorStateInfo
	{
		internal string _name;
		internal float _time;
		public bool IsName(string name) => _name == name;
		/// <summary>
		/// Tags never match and the length is zero, unlike Unity's real state data.
		/// </summary>
		public bool IsTag(string tag) => false;
		public float normalizedTime => _time;
		public float length => 0f;
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
		private string _state = "";
		private float _stateStart;

		public void Play(string stateName)
		{
			_state = stateName;
			_stateStart = Time.time;
			if (isActiveAndEnabled) played(stateName);
		}

		public void StopPlayback() { }
		public void SetTrigger(string name) => _parameters[name] = true;
		public void SetBool(string name, bool value) => _parameters[name] = value;
		public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;
		public void SetFloat(string name, float value) => _parameters[name] = value;

		// No clips are played here: the current state counts as finished.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _name = _state, _time = 1f };

		// The events of the clip the prefab's animator plays, "Function(text)" each (set by a recipe's "values"); "state:Function(text)"
		// is an event of the clip of that state.
		public string[] events;

		// Its object shown (or the state played), the clip counts as played at once: its events reach the handlers on the object and above it.
		internal void played(string state = null)
		{
			foreach (string e in events ?? new string[0])
			{
				int colon = e.IndexOf(':');
				if ((colon < 0 ? null : e.Substring(0, colon)) != state) continue;
				string[] call = e.Substring(colon + 1).TrimEnd(')').Split('(');
				gameObject.SendMessageUpwards(call[0], call.Length > 1 ? call[1] : null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class AudioSource : Behaviour
	{
		private bool _playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		/// <summary>
		/// Only a looping clip reads as still playing; a one-shot clip counts as ended at once,
		/// where Unity keeps it playing to its end.
		/// </summary>
		public bool isPlaying => _playing && loop && clip != null;
		public void Play() => _playing = true;
		public void Stop() => _playing = false;
	}

	public class Renderer : Component
	{
		private Material _material;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material sharedMaterial { get => _material; set => _material = value; }
		public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
		public bool receiveShadows { get; set; }
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public class SpriteMask : Renderer { }

	public enum LineAlignment { View, TransformZ }

	public class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[0];
		public LineAlignment alignment { get; set; }
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool useWorldSpace { get; set; } = true;

		public int positionCount
		{
			get => _positions.Length;
			set => Array.Resize(ref _positions, value);
		}

		public void SetPositions(Vector3[] positions)
		{
			for (int i = 0; i < positions.Length && i < _positions.Length; i++) _positions[i] = positions[i];
		}
	}

	public class Collider2D : Behaviour { }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		/// <summary>
		/// The force goes straight into velocity, ignoring the mass and the physics step that Unity
		/// applies.
		/// </summary>
		public void AddForce(Vector2 force) => velocity += force;
	}

	public static class Physics2D
	{
		// Colliders whose object's position lies within the circle (shapes and layer masks are not modelled).
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
			Headless.sceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>())
				.Where(c => c.enabled && Vector2.Distance(c.transform.position, point) <= radius).ToArray();
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

	public class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}
}

namespace UnityEngine
{
	// Java exists only on Android: creating a Java object fails here, as it does off-device.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) => throw new PlatformNotSupportedException("AndroidJavaObject " + className + ": Java is only available on Android");
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => default;
		public T GetStatic<T>(string fieldName) => default;
		public T CallStatic<T>(string methodName, params object[] args) => default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
