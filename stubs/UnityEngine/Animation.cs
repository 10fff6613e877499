// Stand-in for the Unity engine (not Unity itself): animation curves, and an Animator that moves between the states of
// a controller that the host builds (a trigger, bool or int parameter leads to a state; a state that ends may lead to the
// next), running each state's StateMachineBehaviours (OnStateEnter, OnStateUpdate, OnStateExit). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	[Serializable]
	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_Keys;
		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
		public AnimationCurve(params Keyframe[] keys) { m_Keys = keys.OrderBy(k => k.time).ToArray(); }
		public Keyframe[] keys { get => (Keyframe[])m_Keys.Clone(); set => m_Keys = value.OrderBy(k => k.time).ToArray(); }
		public int length => m_Keys.Length;
		public Keyframe this[int i] => m_Keys[i];
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { float s = (v1 - v0) / (t1 - t0); return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0)); }
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		public static AnimationCurve Constant(float t0, float t1, float v) => new AnimationCurve(new Keyframe(t0, v), new Keyframe(t1, v));
		public int AddKey(float time, float value)
		{
			int i = AddKey(new Keyframe(time, value));
			// smooth tangent from the neighbours, as Unity gives a key added this way
			float s = 0;
			if (m_Keys.Length > 1)
			{
				Keyframe a = m_Keys[Math.Max(0, i - 1)], b = m_Keys[Math.Min(m_Keys.Length - 1, i + 1)];
				s = b.time > a.time ? (b.value - a.value) / (b.time - a.time) : 0;
			}
			m_Keys[i].inTangent = s; m_Keys[i].outTangent = s;
			return i;
		}
		public int AddKey(Keyframe key)
		{
			if (m_Keys.Any(k => k.time == key.time)) return -1;
			m_Keys = m_Keys.Append(key).OrderBy(k => k.time).ToArray();
			return Array.FindIndex(m_Keys, k => k.time == key.time);
		}
		public int MoveKey(int index, Keyframe key) { RemoveKey(index); return AddKey(key); }
		public void RemoveKey(int index) { var l = m_Keys.ToList(); l.RemoveAt(index); m_Keys = l.ToArray(); }
		public float Evaluate(float t)
		{
			if (m_Keys.Length == 0) return 0;
			if (m_Keys.Length == 1) return m_Keys[0].value;
			float first = m_Keys[0].time, last = m_Keys[m_Keys.Length - 1].time, span = last - first;
			if (t > last && span > 0 && postWrapMode == WrapMode.Loop) t = first + Mathf.Repeat(t - first, span);
			else if (t > last && span > 0 && postWrapMode == WrapMode.PingPong) t = first + Mathf.PingPong(t - first, span);
			if (t <= first) return m_Keys[0].value;
			if (t >= last) return m_Keys[m_Keys.Length - 1].value;
			int i = 0;
			while (m_Keys[i + 1].time < t) i++;
			Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
			float dt = k1.time - k0.time, u = (t - k0.time) / dt, u2 = u * u, u3 = u2 * u;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			return (2 * u3 - 3 * u2 + 1) * k0.value + (u3 - 2 * u2 + u) * dt * k0.outTangent + (-2 * u3 + 3 * u2) * k1.value + (u3 - u2) * dt * k1.inTangent;
		}
	}

	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	/// <summary>A transition: when its parameter is set (a trigger, a true bool, or an int equal to IntEquals) it leads to state To.</summary>
	[Serializable]
	public class AnimatorTransition
	{
		public string Parameter;
		public string To;
		public int? IntEquals;
	}
	[Serializable]
	public class AnimatorState
	{
		public string Name;
		public float Length = 1f;
		public bool Loop;
		/// <summary>The state that follows when this one has played its length, if any.</summary>
		public string Next;
		public List<AnimatorTransition> Transitions = new List<AnimatorTransition>();
		public List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
		public List<AnimationEvent> Events = new List<AnimationEvent>();
	}
	/// <summary>A clip's event: at that time in its state the Animator sends the message to its object.</summary>
	[Serializable]
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}
	/// <summary>The states an Animator moves between; the first is the default state. AnyState transitions apply from every state.</summary>
	public class RuntimeAnimatorController : Object
	{
		public List<AnimatorState> States = new List<AnimatorState>();
		public List<AnimatorTransition> AnyState = new List<AnimatorTransition>();
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool loop { get; internal set; }
		public float speed => 1f;
		public int fullPathHash => Animator.StringToHash("Base Layer." + m_Name);
		public int shortNameHash => Animator.StringToHash(m_Name);
		public int nameHash => fullPathHash;
		public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
		public bool IsTag(string tag) => false;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimatorUpdateMode updateMode;
		public AnimatorCullingMode cullingMode;
		public float speed = 1f;
		public bool applyRootMotion;
		AnimatorState m_State;
		float m_Time;
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly Dictionary<StateMachineBehaviour, StateMachineBehaviour> m_Own = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();

		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
		sealed class Trigger { }
		static readonly Trigger s_Trigger = new Trigger();
		public void SetTrigger(string name) => m_Params[name] = s_Trigger;
		public void SetTrigger(int id) => SetTrigger(NameOf(id));
		public void ResetTrigger(string name) => m_Params.Remove(name);
		public void ResetTrigger(int id) => ResetTrigger(NameOf(id));
		public void SetBool(string name, bool v) => m_Params[name] = v;
		public void SetBool(int id, bool v) => SetBool(NameOf(id), v);
		public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v is bool b && b;
		public void SetInteger(string name, int v) => m_Params[name] = v;
		public void SetInteger(int id, int v) => SetInteger(NameOf(id), v);
		public int GetInteger(string name) => m_Params.TryGetValue(name, out var v) && v is int i ? i : 0;
		public void SetFloat(string name, float v) => m_Params[name] = v;
		public float GetFloat(string name) => m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
		string NameOf(int id) => Controller.States.SelectMany(s => s.Transitions).Concat(Controller.AnyState).Select(t => t.Parameter).FirstOrDefault(p => StringToHash(p) == id) ?? id.ToString();
		RuntimeAnimatorController Controller => runtimeAnimatorController ?? (runtimeAnimatorController = new RuntimeAnimatorController());
		public bool isInitialized => m_State != null;
		public bool HasState(int layer, int hash) => Controller.States.Any(s => StringToHash(s.Name) == hash || StringToHash("Base Layer." + s.Name) == hash);

		public void Play(string state) => Play(state, -1, 0f);
		public void Play(string state, int layer) => Play(state, layer, 0f);
		public void Play(string state, int layer, float normalizedTime)
		{
			var s = Controller.States.FirstOrDefault(x => x.Name == state);
			if (s == null) { Debug.LogWarning("Animator.Play: state " + state + " not found"); return; }
			Enter(s);
			m_Time = normalizedTime * s.Length;
		}
		public void Play(int hash, int layer = -1, float normalizedTime = 0f) { var s = Controller.States.FirstOrDefault(x => StringToHash(x.Name) == hash); if (s != null) Play(s.Name, layer, normalizedTime); }
		public void Rebind() { m_State = null; m_Time = 0; m_Params.Clear(); }
		public void Update(float dt) => Advance(dt);
		public bool IsInTransition(int layer) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			if (m_State == null) Start();
			return Info();
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default;
		AnimatorStateInfo Info() => m_State == null ? default : new AnimatorStateInfo { m_Name = m_State.Name, length = m_State.Length, loop = m_State.Loop, normalizedTime = m_State.Length > 0 ? m_Time / m_State.Length : 1f };

		void OnDisable() { Rebind(); }
		void Start() { if (m_State == null && Controller.States.Count > 0) Enter(Controller.States[0]); }
		internal void Tick() => Advance((updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed);
		void Advance(float dt)
		{
			Start();
			if (m_State == null) return;
			foreach (var t in m_State.Transitions.Concat(Controller.AnyState).ToArray())
				if (t.To != m_State.Name || m_State.Transitions.Contains(t))
					if (Holds(t)) { Enter(Controller.States.First(s => s.Name == t.To)); break; }
			if (m_State == null) return;
			float from = m_Time;
			m_Time += dt;
			foreach (var e in m_State.Events.ToArray()) if (e.time > from && e.time <= m_Time) SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
			if (m_State != null && !m_State.Loop && m_State.Next != null && m_Time >= m_State.Length)
				Enter(Controller.States.First(s => s.Name == m_State.Next));
			var state = m_State;
			if (state != null) foreach (var b in state.Behaviours) if (m_State == state) Own(b).OnStateUpdate(this, Info(), 0);
		}
		bool Holds(AnimatorTransition t)
		{
			if (!m_Params.TryGetValue(t.Parameter, out var v)) return false;
			if (t.IntEquals.HasValue) return v is int i && i == t.IntEquals.Value;
			if (v is Trigger) { m_Params.Remove(t.Parameter); return true; }
			return v is bool b && b;
		}
		void Enter(AnimatorState s)
		{
			var old = m_State;
			if (old != null) foreach (var b in old.Behaviours) Own(b).OnStateExit(this, Info(), 0);
			m_State = s; m_Time = 0;
			foreach (var b in s.Behaviours) if (m_State == s) Own(b).OnStateEnter(this, Info(), 0);
			foreach (var e in s.Events) if (e.time <= 0 && m_State == s) SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
		}
		// Each Animator has its own copies of its states' behaviours, as in Unity.
		StateMachineBehaviour Own(StateMachineBehaviour b)
		{
			if (!m_Own.TryGetValue(b, out var o)) m_Own[b] = o = (StateMachineBehaviour)Instantiate(b);
			return o;
		}
	}

	public class AnimationState { public string name; public float speed = 1, time, length = 1, normalizedTime; public WrapMode wrapMode; }
	/// <summary>The legacy Animation component: it keeps which clip plays, for its length.</summary>
	public class Animation : Behaviour
	{
		public List<AnimationState> Clips = new List<AnimationState>();
		string m_Playing;
		float m_Until;
		public bool playAutomatically = true;
		public bool isPlaying => m_Playing != null && Time.time < m_Until;
		public AnimationState this[string name] => Clips.FirstOrDefault(c => c.name == name);
		public bool Play() => Clips.Count > 0 && Play(Clips[0].name);
		public bool Play(string name) { var c = this[name]; m_Playing = name; m_Until = Time.time + (c?.length ?? 0); return c != null; }
		public void Stop() => m_Playing = null;
		public bool IsPlaying(string name) => isPlaying && m_Playing == name;
	}
}
