// Stand-in for the Unity engine (not Unity itself): animation curves, and an Animator that moves between the states of
// a controller that the host builds (a trigger, bool or int parameter leads to a state; a state that ends may lead to the
// next), running each state's StateMachineBehaviours (OnStateEnter, OnStateUpdate, OnStateExit). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Loop = 2, PingPong = 4, ClampForever = 8 }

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
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
		public AnimationCurve(params Keyframe[] keys) { m_Keys = keys.OrderBy(k => k.time).ToArray(); }
		public Keyframe[] keys { get => (Keyframe[])m_Keys.Clone(); set => m_Keys = value.OrderBy(k => k.time).ToArray(); }
		public int length => m_Keys.Length;
		public int AddKey(Keyframe key)
		{
			if (m_Keys.Any(k => k.time == key.time)) return -1;
			m_Keys = m_Keys.Append(key).OrderBy(k => k.time).ToArray();
			return Array.FindIndex(m_Keys, k => k.time == key.time);
		}
		public float Evaluate(float t)
		{
			if (m_Keys.Length == 0) return 0;
			if (m_Keys.Length == 1) return m_Keys[0].value;
			float first = m_Keys[0].time, last = m_Keys[m_Keys.Length - 1].time, span = last - first;
			// This curve has no preWrapMode, so any time before the first key clamps to that key's
			// value, whereas a Unity curve applies its own pre-wrap mode there.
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

	public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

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
		public int fullPathHash => Animator.StringToHash("Base Layer." + m_Name);
		public int nameHash => fullPathHash;
		public bool IsName(string name) => name == m_Name || name == "Base Layer." + m_Name;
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
		public float speed = 1f;
		AnimatorState m_State;
		float m_Time;
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly Dictionary<StateMachineBehaviour, StateMachineBehaviour> m_Own = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();

		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
		sealed class Trigger { }
		static readonly Trigger s_Trigger = new Trigger();
		public void SetTrigger(string name) => m_Params[name] = s_Trigger;
		public void ResetTrigger(string name) => m_Params.Remove(name);
		public void SetInteger(string name, int v) => m_Params[name] = v;
		RuntimeAnimatorController Controller => runtimeAnimatorController ?? (runtimeAnimatorController = new RuntimeAnimatorController());

		public void Rebind() { m_State = null; m_Time = 0; m_Params.Clear(); }
		/// <summary>
		/// Always false: unlike Unity, which blends from one state to the next over a transition's
		/// duration, this stub switches state at once, so a transition is never in progress.
		/// </summary>
		public bool IsInTransition(int layer) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			if (m_State == null) Start();
			return Info();
		}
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
			// Int parameters are only tested for equality here, while Unity's conditions can also
			// test greater, less or not equal.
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

	public class AnimationState { public string name; public float speed = 1, length = 1; public WrapMode wrapMode; }
	/// <summary>The legacy Animation component: it keeps which clip plays, for its length.</summary>
	public class Animation : Behaviour
	{
		public List<AnimationState> Clips = new List<AnimationState>();
		string m_Playing;
		float m_Until;
		/// <summary>
		/// Playback ends once the clip's length has passed, whatever its wrapMode or speed; in
		/// Unity a looping clip keeps playing until it is stopped.
		/// </summary>
		public bool isPlaying => m_Playing != null && Time.time < m_Until;
		public AnimationState this[string name] => Clips.FirstOrDefault(c => c.name == name);
		public bool Play(string name) { var c = this[name]; m_Playing = name; m_Until = Time.time + (c?.length ?? 0); return c != null; }
	}
}
