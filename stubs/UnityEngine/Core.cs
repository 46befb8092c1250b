// Stand-in for Unity's engine statics (UnityEngine.Time, Debug, Application, Screen, Input, SystemInfo, PlayerPrefs), headless.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		/// <summary>
		/// Time moves only when this is called, by the given step, and realtimeSinceStartup is the
		/// sum of those steps rather than the wall clock Unity reads.
		/// </summary>
		internal static void advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		private static void write(LogType type, string message, string stack = "")
		{
			Console.WriteLine((type == LogType.Log ? message : type + ": " + message) + (stack == "" ? "" : "\n" + stack));
			Application.raiseLog(message, stack, type);
		}

		public static void Log(object message) => write(LogType.Log, message?.ToString() ?? "Null");
		public static void LogFormat(string format, params object[] args) => write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => write(LogType.Warning, message?.ToString() ?? "Null");
		public static void LogWarningFormat(string format, params object[] args) => write(LogType.Warning, string.Format(format, args));
		public static void LogError(object message) => write(LogType.Error, message?.ToString() ?? "Null");
		public static void LogErrorFormat(string format, params object[] args) => write(LogType.Error, string.Format(format, args));
		public static void LogException(Exception e) => write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ApplicationSandboxType { Unknown, NotSandboxed, Sandboxed, SandboxBroken }
	public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum HideFlags { None, DontSave }

	public static class Application
	{
		internal static string _dataFolder = Path.Combine(Path.GetTempPath(), "kitchen-data");

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		public static event LogCallback logMessageReceived;

		private static bool _raising;

		// As in Unity, a log handler's exception never reaches the caller of Debug.Log, and logs made inside a handler
		// are not handed to the handlers again.
		internal static void raiseLog(string message, string stack, LogType type)
		{
			if (_raising || logMessageReceived == null)
				return;
			_raising = true;
			foreach (LogCallback handler in logMessageReceived.GetInvocationList())
			{
				try
				{
					handler(message, stack, type);
				}
				catch (Exception e)
				{
					Console.WriteLine("Exception in a log handler: " + e);
				}
			}
			_raising = false;
		}

		private static string folder(string name)
		{
			string path = Path.Combine(_dataFolder, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath => folder("persistent");
		public static string temporaryCachePath => folder("cache");
		public static string streamingAssetsPath => folder("streaming");
		public static string dataPath => folder("data");

		/// <summary>
		/// These are fixed answers: the platform reads LinuxEditor on any host, while Unity reports
		/// the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxEditor;
		// The host always runs the game, never an editor scene.
		public static bool isPlaying => true;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static ApplicationSandboxType sandboxType => ApplicationSandboxType.NotSandboxed;
		public static bool genuine => true;
		public static bool genuineCheckAvailable => false;
		public static string version => "1.0";
		public static string unityVersion => "headless";
		public static string productName => "Kitchen";
		public static string identifier => "com.headless.kitchen";

		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

		// No advertising identifier exists here: answers false, as Unity does on platforms without one.
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback) => false;
	}

	public static class Screen
	{
		/// <summary>
		/// Screen size and dpi are fixed at 1280 by 720 and 160, not read from a display as in
		/// Unity.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static float dpi => 160;
		public static int sleepTimeout { get; set; }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>
		/// No button is ever reported pressed or released here, unlike Unity, which reads the
		/// device.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => "headless-" + Environment.MachineName;
		public static string deviceModel => "Headless";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Desktop;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int processorCount => Environment.ProcessorCount;
		public static string processorType => "cpu";
		public static int systemMemorySize => 4096;
		public static int graphicsMemorySize => 0;
		public static string graphicsDeviceName => "none";
		public static string graphicsDeviceVendor => "none";
		public static int graphicsDeviceID => 0;
		public static int graphicsDeviceVendorID => 0;
		public static string graphicsDeviceVersion => "none";
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _values;
		private static string file => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		private static Dictionary<string, object> values
		{
			get
			{
				if (_values == null)
					_values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
				return _values;
			}
		}

		/// <summary>
		/// Each set, delete and clear writes the whole file at once, where Unity keeps changes in
		/// memory until Save or quit.
		/// </summary>
		private static void set(string key, object value)
		{
			values[key] = value;
			Save();
		}

		public static void Save() => File.WriteAllText(file, JsonConvert.SerializeObject(values));
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
		public static void SetInt(string key, int value) => set(key, value);
		public static void SetFloat(string key, float value) => set(key, value);
		public static void SetString(string key, string value) => set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && (v is double || v is float) ? Convert.ToSingle(v) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
	}
}
