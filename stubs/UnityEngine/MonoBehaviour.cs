// Stand-in for Unity's UnityEngine.MonoBehaviour, coroutines and yield instructions (run by the headless frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awoken, _started;
		private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = findMethod(GetType(), methodName);
			// When the type has no method of that name, m is null and this line throws a
			// NullReferenceException, unlike Unity, which logs an error and returns null.
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Coroutine.start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) => routine?.stop();
		public void StopCoroutine(IEnumerator routine) => Coroutine.stopWhere(c => c._owner == this && c._root == routine);
		public void StopCoroutine(string methodName) => Coroutine.stopWhere(c => c._owner == this && c._method == methodName);
		public void StopAllCoroutines() => Coroutine.stopWhere(c => c._owner == this);

		public void Invoke(string methodName, float time) => Headless.addInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Headless.addInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Headless.cancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Headless.cancelInvoke(this, methodName);

		internal static MethodInfo findMethod(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			}
			return _methods[(type, name)] = m;
		}

		// Calls a message method by name (Awake, Update, a SendMessage target...); false when there is none.
		internal bool callMessage(string name, object arg = null)
		{
			MethodInfo m = findMethod(GetType(), name);
			if (m == null) return false;
			try
			{
				object res = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (res is IEnumerator e) StartCoroutine(e);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
			}
			return true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float _until;
		public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < _until;
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;
		public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting => !_predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;
		public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting => _predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool _done;
		internal Action _activate;
		private Action<AsyncOperation> _completed;

		public bool isDone => _done;
		/// <summary>
		/// Progress is fixed at 0.9 until the operation is done and then jumps to 1, unlike Unity,
		/// where it climbs gradually while the load is under way.
		/// </summary>
		public float progress => _done ? 1f : 0.9f;
		public bool allowSceneActivation { get; set; } = true;

		public event Action<AsyncOperation> completed
		{
			add { if (_done) value(this); else _completed += value; }
			remove { _completed -= value; }
		}

		// Polled each frame by the frame loop; finishes once activation is allowed.
		internal bool tick()
		{
			if (_done) return true;
			if (!allowSceneActivation) return false;
			_activate?.Invoke();
			_done = true;
			_completed?.Invoke(this);
			return true;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> _all = new List<Coroutine>();
		internal MonoBehaviour _owner;
		internal IEnumerator _root;
		internal string _method;
		internal bool _done;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private object _wait;
		private int _frame;
		private float _until;

		internal static Coroutine start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { _owner = owner, _root = routine, _method = method };
			c._stack.Push(routine);
			_all.Add(c);
			c.run();
			return c;
		}

		internal void stop()
		{
			_done = true;
			_all.Remove(this);
		}

		internal static void stopWhere(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in _all.FindAll(match)) c.stop();
		}

		private void run()
		{
			_wait = null;
			while (!_done)
			{
				IEnumerator e = _stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					stop();
					return;
				}
				if (_done) return;
				if (!more)
				{
					_stack.Pop();
					if (_stack.Count == 0) stop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					_stack.Push(nested);
					continue;
				}
				_wait = y;
				_frame = Time.frameCount;
				if (y is WaitForSeconds w) _until = Time.time + w._seconds;
				return;
			}
		}

		private bool ready(bool endOfFrame)
		{
			if (_wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || _frame >= Time.frameCount) return false;
			switch (_wait)
			{
				case WaitForSeconds _: return Time.time >= _until;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				case AsyncOperation ao: return ao.isDone;
				case Coroutine co: return co._done;
				default: return true;
			}
		}

		// Resumes every coroutine whose wait is over; endOfFrame selects the WaitForEndOfFrame pass.
		internal static void resumeAll(bool endOfFrame)
		{
			foreach (Coroutine c in _all.ToArray())
			{
				if (c._done) continue;
				if (c._owner == null || !c._owner.gameObject.activeInHierarchy)
				{
					c.stop();
					continue;
				}
				if (c.ready(endOfFrame)) c.run();
			}
		}
	}
}
