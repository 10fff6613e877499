// Stand-in for the Unity engine (not Unity itself): the player loop that a host drives.
// It keeps the scene's objects, sends the lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy, OnApplicationPause/Focus/Quit, OnTriggerEnter/Stay/Exit), runs coroutines, steps animators,
// and takes the host's settings (data folders, screen size, ping host) and input (touches, keys, background).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		// ---- settings a host sets before the scene loads
		public static string PersistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "savedata");
		public static string StreamingAssetsPath = Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
		public static string PingHost = "127.0.0.1";
		/// <summary>The seed of Random when the host fixes it: the game's own InitState then takes it instead of its own.</summary>
		public static int? Seed;
		public static int ScreenWidth = 1080, ScreenHeight = 1920;
		public static TextWriter LogWriter = TextWriter.Null;
		public static bool QuitRequested;
		public static bool Paused { get; private set; }

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		internal static readonly List<Collider> s_Colliders = new List<Collider>();
		static readonly List<(Object obj, float at)> s_ToDestroy = new List<(Object, float)>();
		static readonly HashSet<(Collider, Collider)> s_Overlaps = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static int s_Loading;
		static readonly List<GameObject> s_Loaded = new List<GameObject>();

		// ---- object registry and lifecycle
		internal static void Register(GameObject g) { s_Objects.Add(g); if (s_Loading > 0) s_Loaded.Add(g); }

		/// <summary>Builds objects as a scene or prefab load does: Awake and OnEnable come after all of them exist.</summary>
		public static void Load(Action build)
		{
			s_Loading++;
			try { build(); }
			finally { if (--s_Loading == 0) FlushLoaded(); }
		}
		static void FlushLoaded()
		{
			var list = s_Loaded.ToArray();
			s_Loaded.Clear();
			foreach (var g in list)
				foreach (var b in g.m_Components.OfType<Behaviour>().ToArray())
				{
					if (!s_Behaviours.Contains(b) && !b.m_Destroyed) s_Behaviours.Add(b);
					if (g.activeInHierarchy) Activate(b);
				}
		}

		internal static void ComponentAdded(Behaviour b)
		{
			if (s_Loading > 0) { if (!s_Loaded.Contains(b.gameObject)) s_Loaded.Add(b.gameObject); return; }
			s_Behaviours.Add(b);
			if (b.gameObject.activeInHierarchy) Activate(b);
		}
		static void Activate(Behaviour b)
		{
			if (b.m_Destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.m_Awoken) { b.m_Awoken = true; Call(b, "Awake"); }
			if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy) { b.m_OnEnableCalled = true; Call(b, "OnEnable"); }
		}
		static void Deactivate(Behaviour b)
		{
			if (b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Call(b, "OnDisable"); }
		}
		internal static void HierarchyActiveChanged(GameObject g, bool nowActive)
		{
			if (s_Loading > 0) return;
			foreach (var b in SubtreeBehaviours(g))
			{
				if (nowActive) { if (b.gameObject.activeInHierarchy) Activate(b); }
				else if (!b.gameObject.activeInHierarchy) { Deactivate(b); if (b is MonoBehaviour mb) mb.StopAllCoroutines(); }
			}
		}
		static List<Behaviour> SubtreeBehaviours(GameObject g)
		{
			var l = new List<Behaviour>();
			void Walk(Transform t) { l.AddRange(t.gameObject.m_Components.OfType<Behaviour>()); foreach (var c in t.m_Children.ToArray()) Walk(c); }
			Walk(g.transform);
			return l;
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (s_Loading > 0 || !b.gameObject.activeInHierarchy) return;
			if (b.m_Enabled) Activate(b); else Deactivate(b);
		}

		internal static void ScheduleDestroy(Object o, float t) => s_ToDestroy.Add((o, Time.time + t));
		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject g)
			{
				var behaviours = SubtreeBehaviours(g);
				foreach (var b in behaviours) Deactivate(b);
				foreach (var b in behaviours) if (b.m_Awoken) Call(b, "OnDestroy");
				g.transform.m_Parent?.m_Children.Remove(g.transform);
				g.transform.m_Parent = null;
				void Kill(Transform t)
				{
					foreach (var c in t.m_Children) Kill(c);
					foreach (var c in t.gameObject.m_Components) Forget(c);
					t.gameObject.m_Destroyed = true;
					s_Objects.Remove(t.gameObject);
				}
				Kill(g.transform);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component.");
			else if (o is Component c)
			{
				if (c is Behaviour b) { Deactivate(b); if (b.m_Awoken) Call(b, "OnDestroy"); }
				c.gameObject.m_Components.Remove(c);
				Forget(c);
			}
			else o.m_Destroyed = true;
		}
		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			if (c is Behaviour b) s_Behaviours.Remove(b);
			if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			if (c is Collider col) s_Colliders.Remove(col);
		}

		// ---- reflection messages
		internal static MethodInfo FindMethod(Type t, string name)
		{
			if (s_Methods.TryGetValue((t, name), out var m)) return m;
			for (var k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			return s_Methods[(t, name)] = m;
		}
		/// <summary>Calls a message on one component; a method that returns IEnumerator runs as a coroutine.</summary>
		internal static bool Call(Component c, string name, object arg = null, bool withArg = false)
		{
			var m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			try
			{
				int n = m.GetParameters().Length;
				object r = m.Invoke(c, n == 0 ? null : new[] { withArg || arg != null ? arg : m.GetParameters()[0].DefaultValue });
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
		static void Broadcast(string name, object arg)
		{
			foreach (var b in s_Behaviours.ToArray()) if (b is MonoBehaviour && b.gameObject.activeInHierarchy && !b.m_Destroyed) Call(b, name, arg, true);
		}

		// ---- the host's input
		public static void Touch(float x, float y) => Input.Feed(TouchPhase.Began, new Vector2(x, y));
		public static void Move(float x, float y) => Input.Feed(TouchPhase.Moved, new Vector2(x, y));
		public static void Release() => Input.Feed(TouchPhase.Ended, Vector2.zero);
		public static void Key(KeyCode key) => Input.s_PendingKeys.Add(key);
		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void SetPaused(bool paused)
		{
			Paused = paused;
			if (paused) { Broadcast("OnApplicationFocus", false); Broadcast("OnApplicationPause", true); }
			else { Broadcast("OnApplicationPause", false); Broadcast("OnApplicationFocus", true); }
		}
		/// <summary>The app quits: as an Android activity does, it goes to the background (pauses) before it ends.</summary>
		public static void Quit()
		{
			if (!Paused) SetPaused(true);
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		// ---- the frame loop
		/// <summary>Runs one frame of dt unscaled seconds.</summary>
		public static void Step(float dt)
		{
			if (Paused) return;
			Time.Advance(dt);
			Input.NextFrame();
			Triggers();
			var snapshot = s_Behaviours.ToArray();
			foreach (var b in snapshot)
				if (b is MonoBehaviour && !b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Call(b, "Start"); }
			foreach (var b in snapshot) if (b is MonoBehaviour && b.m_Started && b.isActiveAndEnabled) Call(b, "Update");
			foreach (var b in snapshot) if (b is MonoBehaviour mb && !mb.m_Destroyed) RunCoroutines(mb);
			foreach (var b in snapshot) if (b is Animator a && a.isActiveAndEnabled) a.Tick();
			foreach (var b in snapshot) if (b is MonoBehaviour && b.m_Started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			foreach (var b in snapshot) if (b is Camera c && c.isActiveAndEnabled) foreach (var mb in c.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Call(mb, "OnPostRender");
			foreach (var d in s_ToDestroy.ToArray()) if (d.at <= Time.time) { s_ToDestroy.Remove(d); DestroyNow(d.obj); }
		}
		/// <summary>Runs frames of dt for the given unscaled seconds.</summary>
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += dt) Step(dt);
		}

		static void RunCoroutines(MonoBehaviour mb)
		{
			foreach (var co in mb.m_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Frame >= Time.frameCount) continue;
				bool ready = co.m_Waiting switch
				{
					Coroutine c => c.m_Done,
					WWW w => w.isDone,
					_ => true,
				};
				if (ready) StepCoroutine(co);
			}
		}
		internal static void StepCoroutine(Coroutine co)
		{
			co.m_Waiting = null; co.m_Frame = Time.frameCount;
			while (!co.m_Done)
			{
				var top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; co.m_Stack.Clear(); }
				if (!moved)
				{
					if (co.m_Stack.Count > 0) co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { co.m_Done = true; co.m_Owner.m_Coroutines.Remove(co); }
					else continue;
					return;
				}
				switch (top.Current)
				{
					case IEnumerator e: co.m_Stack.Push(e); continue;
					case object o when o is Coroutine || o is WWW: co.m_Waiting = o; break;
				}
				return;
			}
		}

		// ---- triggers: overlapping colliders, one of them a trigger
		static void Triggers()
		{
			var live = s_Colliders.Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++)
				{
					Collider a = live[i], b = live[j];
					// Unlike Unity, where trigger messages come from the physics step and need a
					// Rigidbody on at least one of the two colliders, this stub pairs enabled
					// colliders on different objects only by whether their bounds intersect, once
					// per rendered frame, with or without a Rigidbody.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds)) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			foreach (var p in now) Touching(p, s_Overlaps.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in s_Overlaps) if (!now.Contains(p) && Object.Alive(p.Item1) && Object.Alive(p.Item2)) Touching(p, "OnTriggerExit");
			s_Overlaps.Clear();
			s_Overlaps.UnionWith(now);
		}
		// As in Unity, the message goes to the collider's object and to that of the Rigidbody it is attached to.
		static void Touching((Collider a, Collider b) p, string message)
		{
			Send(p.a, p.b, message);
			Send(p.b, p.a, message);
		}
		static void Send(Collider to, Collider other, string message)
		{
			var body = to.GetComponentInParent<Rigidbody>();
			foreach (var mb in to.gameObject.GetComponents<MonoBehaviour>()) if (Object.Alive(other)) Call(mb, message, other, true);
			if (body != null && body.gameObject != to.gameObject)
				foreach (var mb in body.gameObject.GetComponents<MonoBehaviour>()) if (Object.Alive(other)) Call(mb, message, other, true);
		}
	}
}
