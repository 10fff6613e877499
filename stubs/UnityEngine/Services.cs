// Stand-in for the Unity engine (not Unity itself): time, input, logging, the application and screen, saved preferences,
// Resources folders that the host fills, random numbers, the editor attributes and the coroutine yield instructions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt; deltaTime = dt * timeScale;
			unscaledTime += dt; time += deltaTime; frameCount++;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Fixed at false in this stub, unlike Unity, where it is true in the editor and in
		/// development builds.
		/// </summary>
		public static bool isDebugBuild => false;
		public static void Log(object message) => Player.LogWriter.WriteLine(message);
		public static void LogWarning(object message) => Player.LogWriter.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
		public static void LogException(Exception e, Object context) => LogException(e);
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { English = 10 }

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string persistentDataPath { get { Directory.CreateDirectory(Player.PersistentDataPath); return Player.PersistentDataPath; } }
		public static string streamingAssetsPath => Player.StreamingAssetsPath;
		public static string version = "1.5.3";
		public static string bundleIdentifier = "com.brimevex.llamaspit";
		public static string productName = "Llama Spit";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		static NetworkReachability? s_Reachability;
		/// <summary>From the machine's network (an interface up besides loopback: via LAN, else none), unless a test sets it.</summary>
		public static NetworkReachability internetReachability
		{
			get => s_Reachability ?? (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
			set => s_Reachability = value;
		}
		public static int targetFrameRate { get; set; } = 30;
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
		/// <summary>
		/// Only sets the flag that stops Player.Run: unlike Unity, the app does not end here, and
		/// OnApplicationQuit is sent only when the host calls Player.Quit.
		/// </summary>
		public static void Quit() { Player.QuitRequested = true; }
	}

	[Serializable]
	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
	}

	public static class Screen
	{
		public static int width => Player.ScreenWidth;
		public static int height => Player.ScreenHeight;
		public static bool fullScreen { get; set; } = true;
		public static Resolution currentResolution => new Resolution { width = Player.ScreenWidth, height = Player.ScreenHeight, refreshRate = 60 };
		public static void SetResolution(int w, int h, bool full) { Player.ScreenWidth = w; Player.ScreenHeight = h; fullScreen = full; }
	}

	public static class QualitySettings
	{
		/// <summary>
		/// The level is ignored in this stub.
		/// </summary>
		public static void SetQualityLevel(int level) { }
	}

	public static class SystemInfo
	{
		public static string operatingSystem => "Android OS 9 / API-28 (stand-in)";
	}

	/// <summary>Preferences kept in a file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values == null)
					s_Values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return s_Values;
			}
		}
		static void Set(string key, object v) => Values[key] = JsonSerializer.SerializeToElement(v);
		public static void SetInt(string key, int v) => Set(key, v);
		public static void SetString(string key, string v) => Set(key, v);
		public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : def;
		public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : def;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void Save() { if (s_Values != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Values)); }
	}

	/// <summary>The Resources folders: the host adds each asset under its path ("Folder/Name").</summary>
	public static class Resources
	{
		static readonly List<(string path, Object asset)> s_Assets = new List<(string, Object)>();
		public static void Add(string path, Object asset)
		{
			if (asset is GameObject g) { g.m_IsAsset = true; g.transform.m_Parent?.m_Children.Remove(g.transform); g.transform.m_Parent = null; }
			if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
			s_Assets.Add((path, asset));
		}
		static Object As(Object o, Type t) => t.IsInstanceOfType(o) ? o : o is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : null;
		public static Object Load(string path, Type t) => s_Assets.Where(a => a.path == path).Select(a => As(a.asset, t)).FirstOrDefault(o => o != null);
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object[] LoadAll(string folder, Type t)
		{
			string prefix = folder.TrimEnd('/') + "/";
			return s_Assets.Where(a => folder == "" || a.path.StartsWith(prefix)).Select(a => As(a.asset, t)).Where(o => o != null).ToArray();
		}
		public static T[] LoadAll<T>(string folder) where T : Object => LoadAll(folder, typeof(T)).Cast<T>().ToArray();
	}

	public static class Random
	{
		static System.Random s_Random = Player.Seed.HasValue ? new System.Random(Player.Seed.Value) : new System.Random();
		/// <summary>
		/// When Player.Seed is set, the seed argument is ignored, unlike Unity's InitState, which
		/// always reseeds from its argument.
		/// </summary>
		public static void InitState(int seed) => s_Random = new System.Random(Player.Seed ?? seed);
		public static float value => (float)s_Random.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
		/// <summary>
		/// NextDouble stays below 1, so max is never returned, unlike Unity's float Range, where
		/// max is inclusive.
		/// </summary>
		public static float Range(float min, float max) => min + (float)s_Random.NextDouble() * (max - min);
		public static Vector3 onUnitSphere { get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1 || v.sqrMagnitude < 1e-4f); return v.normalized; } }
		public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { Escape = 27 }

	/// <summary>One finger and the keys, fed by the host between frames.</summary>
	public static class Input
	{
		static Touch? s_Touch;
		static readonly List<(TouchPhase phase, Vector2 pos)> s_Pending = new List<(TouchPhase, Vector2)>();
		internal static readonly List<KeyCode> s_PendingKeys = new List<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		public static bool multiTouchEnabled { get; set; } = true;
		internal static void Feed(TouchPhase phase, Vector2 pos) => s_Pending.Add((phase, pos));
		internal static void NextFrame()
		{
			s_Down.Clear();
			s_Down.UnionWith(s_PendingKeys);
			s_PendingKeys.Clear();
			if (s_Touch.HasValue && (s_Touch.Value.phase == TouchPhase.Ended || s_Touch.Value.phase == TouchPhase.Canceled)) s_Touch = null;
			else if (s_Touch.HasValue) { var t = s_Touch.Value; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; s_Touch = t; }
			if (s_Pending.Count == 0) return;
			var (phase, pos) = s_Pending[0];
			s_Pending.RemoveAt(0);
			var prev = s_Touch;
			if (phase == TouchPhase.Began) s_Touch = new Touch { position = pos, rawPosition = pos, phase = TouchPhase.Began, tapCount = 1, deltaTime = Time.unscaledDeltaTime };
			else if (prev.HasValue)
			{
				var t = prev.Value;
				if (phase == TouchPhase.Moved) { t.deltaPosition = pos - t.position; t.position = pos; }
				t.phase = phase; t.deltaTime = Time.unscaledDeltaTime;
				s_Touch = t;
			}
		}
		public static int touchCount => s_Touch.HasValue ? 1 : 0;
		/// <summary>
		/// The index is ignored, so any i gives the one touch, unlike Unity, which throws for an
		/// index at or above touchCount.
		/// </summary>
		public static Touch GetTouch(int i) => s_Touch ?? throw new ArgumentException("Index out of bounds.");
		public static Vector3 mousePosition => s_Touch.HasValue ? (Vector3)s_Touch.Value.position : Vector3.zero;
		public static bool GetKeyDown(KeyCode k) => s_Down.Contains(k);
	}

	// ---- attributes (the editor's; they change nothing at run time)
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } }

	// ---- what a coroutine may yield
	public class YieldInstruction { }
	public class AsyncOperation : YieldInstruction { }
}
