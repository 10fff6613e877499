// Stand-in for the Unity engine (not Unity itself): Instantiate as a deep copy of a prefab's objects and field values.
// As Unity does, references to objects inside the copied tree point at their copies; other objects (assets) are shared;
// serializable plain classes, arrays and lists are copied by value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays = true)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
			if (src == null) return CloneAsset(original);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = null;
			Player.Load(() =>
			{
				copy = CopyTree(src, map);
				copy.name = src.name + "(Clone)";
				foreach (var pair in map.ToArray()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
				var t = copy.transform;
				if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
				if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
				else if (parent != null && worldPositionStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
			});
			return original is Component ? (Object)map[original] : copy;
		}

		static Object CloneAsset(Object o)
		{
			var c = (Object)Activator.CreateInstance(o.GetType(), true);
			CopyFields(o, c, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			c.name = o.name + "(Clone)";
			return c;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf };
			map[src] = g;
			foreach (var c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = g; n.name = src.name;
				g.m_Components.Add(n);
				map[c] = n;
			}
			foreach (var child in src.transform.m_Children)
			{
				var cg = CopyTree(child.gameObject, map);
				cg.transform.m_Parent = g.transform;
				g.transform.m_Children.Add(cg.transform);
			}
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] Fields(Type t)
		{
			if (s_Fields.TryGetValue(t, out var f)) return f;
			var l = new List<FieldInfo>();
			for (var k = t; k != null && k != typeof(Object); k = k.BaseType)
				foreach (var fi in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = k.Assembly == typeof(Object).Assembly;
					if (fi.IsInitOnly && !engine) continue;
					if (engine ? Skip(fi) : (fi.IsNotSerialized || !(fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)))) continue;
					l.Add(fi);
				}
			return s_Fields[t] = l.ToArray();
		}
		// The engine's own bookkeeping is rebuilt by the copy, not copied.
		static bool Skip(FieldInfo f) => f.Name is "m_GameObject" or "m_Parent" or "m_Children" or "m_Awoken" or "m_Started" or "m_OnEnableCalled" or "m_Coroutines" or "m_Destroyed" or "m_Id";

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, f.DeclaringType.Assembly == typeof(Object).Assembly));
			if (src is Object so) ((Object)dst).name = so.name;
		}

		static object CopyValue(object v, Type declared, Dictionary<object, object> map, bool engine)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (map.TryGetValue(v, out var done)) return done;
			var t = v.GetType();
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, engine), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) nl.Add(CopyValue(e, t.GetGenericArguments()[0], map, engine));
				return nl;
			}
			// A user struct without [Serializable] is copied as it stands, whereas Unity does not
			// serialize it and leaves the copy's field at its default.
			if (t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false) && !engine) return v;
			// Instances of user classes without [Serializable] are shared with the original here,
			// as are delegates just below; Unity serializes neither, so its copy holds only what
			// the new object's initializers give.
			if (!t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(Object).Assembly) return v;
			if (typeof(Delegate).IsAssignableFrom(t)) return v;
			// listeners added at run time are not part of a copy
			if (t.Namespace == "UnityEngine.Events") return map[v] = Activator.CreateInstance(t);
			object n = t.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType) map[v] = n;
			for (var k = t; k != null && k != typeof(object); k = k.BaseType)
				foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(n, CopyValue(f.GetValue(v), f.FieldType, map, engine || k.Assembly == typeof(Object).Assembly));
			return n;
		}
	}
}
