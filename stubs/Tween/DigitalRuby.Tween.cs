// Stand-in for DigitalRuby.Tween (the GameObject.Tween extension and its tweens), advanced by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
	/// <summary>
	/// Only DoNotModify is defined here, while DigitalRuby.Tween also offers Complete, which sets
	/// the tween to its end value and calls its completion when stopped.
	/// </summary>
	public enum TweenStopBehavior
	{
		DoNotModify
	}

	public interface ITween<T> where T : struct
	{
		object Key { get; }
		T CurrentValue { get; }
	}

	public static class TweenScaleFunctions
	{
		public static readonly Func<float, float> Linear = t => t;
		public static readonly Func<float, float> QuadraticEaseOut = t => 1f - (1f - t) * (1f - t);
		public static readonly Func<float, float> CubicEaseIn = t => t * t * t;
		public static readonly Func<float, float> CubicEaseOut = t => 1f - (float)Math.Pow(1f - t, 3);
		public static readonly Func<float, float> QuinticEaseOut = t => 1f - (float)Math.Pow(1f - t, 5);
	}

	public class Tween<T> : ITween<T>, TweenRunner.IStep where T : struct
	{
		private readonly Func<T, T, float, T> _lerp;
		private T _start;
		private T _end;
		private float _duration;
		private float _elapsed;
		private Func<float, float> _scale;
		private Action<ITween<T>> _progress;
		private Action<ITween<T>> _completion;
		private bool _paused;

		public object Key { get; private set; }
		public T CurrentValue { get; private set; }
		private GameObject _owner;
		GameObject TweenRunner.IStep.owner => _owner;

		protected Tween(Func<T, T, float, T> lerp)
		{
			_lerp = lerp;
		}

		internal void start(GameObject obj, object key, T start, T end, float duration, Func<float, float> scale, Action<ITween<T>> progress, Action<ITween<T>> completion)
		{
			_owner = obj;
			Key = key;
			_start = start;
			_end = end;
			_duration = duration;
			_scale = scale;
			_progress = progress;
			_completion = completion;
			CurrentValue = start;
			TweenRunner.add(this);
		}

		public void Pause()
		{
			_paused = true;
		}

		public void Resume()
		{
			_paused = false;
		}

		/// <summary>
		/// The argument is ignored. The tween is simply dropped where it stands and its completion
		/// is never called, which matches what DoNotModify, the one value defined here, does in the
		/// library.
		/// </summary>
		public void Stop(TweenStopBehavior stopBehavior)
		{
			TweenRunner.remove(this);
		}

		bool TweenRunner.IStep.step(float deltaTime)
		{
			if (_paused)
			{
				return false;
			}
			_elapsed += deltaTime;
			bool done = _elapsed >= _duration;
			CurrentValue = done ? _end : _lerp(_start, _end, _scale(_elapsed / _duration));
			if (_progress != null)
			{
				_progress(this);
			}
			if (done && _completion != null)
			{
				_completion(this);
			}
			return done;
		}
	}

	public class FloatTween : Tween<float>
	{
		public FloatTween() : base(Mathf.Lerp)
		{
		}
	}

	public class Vector2Tween : Tween<Vector2>
	{
		public Vector2Tween() : base(Vector2.Lerp)
		{
		}
	}

	public class Vector3Tween : Tween<Vector3>
	{
		public Vector3Tween() : base(Vector3.Lerp)
		{
		}
	}

	public static class GameObjectTweenExtensions
	{
		public static FloatTween Tween(this GameObject obj, object key, float start, float end, float duration, Func<float, float> scaleFunc, Action<ITween<float>> progress, Action<ITween<float>> completion = null)
		{
			var tween = new FloatTween();
			tween.start(obj, key, start, end, duration, scaleFunc, progress, completion);
			return tween;
		}

		public static Vector2Tween Tween(this GameObject obj, object key, Vector2 start, Vector2 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector2>> progress, Action<ITween<Vector2>> completion = null)
		{
			var tween = new Vector2Tween();
			tween.start(obj, key, start, end, duration, scaleFunc, progress, completion);
			return tween;
		}

		public static Vector3Tween Tween(this GameObject obj, object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion = null)
		{
			var tween = new Vector3Tween();
			tween.start(obj, key, start, end, duration, scaleFunc, progress, completion);
			return tween;
		}
	}

	// Hidden object whose Update advances every running tween by Time.deltaTime; a tween ends with its GameObject.
	internal class TweenRunner : MonoBehaviour
	{
		internal interface IStep
		{
			GameObject owner { get; }
			object Key { get; }
			bool step(float deltaTime);
		}

		private static TweenRunner _instance;
		private static readonly List<IStep> _tweens = new List<IStep>();

		internal static void add(IStep tween)
		{
			if (_instance == null)
			{
				var runner = new GameObject("TweenRunner");
				DontDestroyOnLoad(runner);
				_instance = runner.AddComponent<TweenRunner>();
			}
			_tweens.RemoveAll(t => t.owner == tween.owner && Equals(t.Key, tween.Key));
			_tweens.Add(tween);
		}

		internal static void remove(IStep tween)
		{
			_tweens.Remove(tween);
		}

		private void Update()
		{
			foreach (IStep tween in _tweens.ToArray())
			{
				if (_tweens.Contains(tween) && (tween.owner == null || tween.step(Time.deltaTime)))
				{
					_tweens.Remove(tween);
				}
			}
		}
	}
}
