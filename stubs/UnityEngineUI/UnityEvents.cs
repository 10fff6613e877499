// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): listeners added at run time, called in order by Invoke (after the persistent calls a scene sets on a UnityEvent).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		List<UnityAction> m_Listeners = new List<UnityAction>();
		/// <summary>The persistent calls that a scene sets (an object and its method's name); as in Unity, they run before the listeners added at run time.</summary>
		public readonly List<(Object target, string method)> m_PersistentCalls = new List<(Object target, string method)>();
		public void AddListener(UnityAction call) { m_Listeners.Add(call); }
		public void Invoke()
		{
			foreach (var (target, method) in m_PersistentCalls) target.GetType().GetMethod(method).Invoke(target, null);
			foreach (UnityAction call in m_Listeners.ToArray()) call();
		}
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Listeners.ToArray()) call(arg0); }
	}
}
