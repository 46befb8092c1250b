// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): runtime listeners plus Inspector-style persistent calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public string argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] private List<PersistentCall> _persistent = new List<PersistentCall>();
		[NonSerialized] private List<Delegate> _listeners = new List<Delegate>();

		// Wires a public method of target as the Inspector did; it is copied with the object on Instantiate.
		// A call may carry a static string argument, as the Inspector allows.
		internal void addPersistent(Object target, string methodName, string argument = null) =>
			_persistent.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

		protected void add(Delegate d) => _listeners.Add(d);
		protected void remove(Delegate d) => _listeners.Remove(d);
		public void RemoveAllListeners() => _listeners.Clear();

		protected void invoke(params object[] args)
		{
			foreach (PersistentCall call in _persistent.ToArray())
			{
				if (call.target == null) continue;
				// A persistent call is found by method name alone, among public instance methods,
				// on every Invoke; Unity's persistent calls also hold their argument types and
				// listener mode.
				MethodInfo m = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public);
				if (m == null)
				{
					Debug.LogError("No public method " + call.methodName + " on " + call.target.GetType().Name);
					continue;
				}
				try
				{
					m.Invoke(call.target, m.GetParameters().Length == 0 ? null : call.argument != null ? new object[] { call.argument } : args);
				}
				catch (TargetInvocationException ex)
				{
					Debug.LogException(ex.InnerException);
				}
			}
			foreach (Delegate d in _listeners.ToArray())
			{
				try
				{
					d.DynamicInvoke(args);
				}
				catch (TargetInvocationException ex)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => add(call);
		public void RemoveListener(UnityAction call) => remove(call);
		public void Invoke() => invoke();
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => add(call);
		public void RemoveListener(UnityAction<T0> call) => remove(call);
		public void Invoke(T0 arg0) => invoke(arg0);
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => remove(call);
		public void Invoke(T0 arg0, T1 arg1) => invoke(arg0, arg1);
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) => add(call);
		public void RemoveListener(UnityAction<T0, T1, T2> call) => remove(call);
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) => invoke(arg0, arg1, arg2);
	}
}
