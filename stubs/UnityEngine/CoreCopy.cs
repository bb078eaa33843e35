// Plain stand-in for the Unity engine (not the engine): Instantiate (copies a hierarchy and its components' fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static partial class Engine
	{
		// Copies a GameObject hierarchy (a component's whole object; that copy's component is returned).
		// References inside the copied hierarchy point at the copies.
		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component comp = original as Component;
			GameObject src = comp != null ? comp.m_GameObject : original as GameObject;
			GameObject copy = CloneTree(src, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			copy.m_Name = src.m_Name + "(Clone)";
			copy.transform.m_LocalPosition = place ? position : src.transform.position;
			copy.transform.m_LocalRotation = place ? rotation : src.transform.rotation;
			WakeTree(copy);
			return comp != null ? (Object)map[comp] : copy;
		}

		// New objects and components, fields not yet copied.
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.m_Name);
			go.m_Active = src.m_Active;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.m_LocalPosition = src.transform.m_LocalPosition;
			go.transform.m_LocalScale = src.transform.m_LocalScale;
			go.transform.m_LocalRotation = src.transform.m_LocalRotation;
			if (parent != null)
				go.transform.SetParent(parent);
			foreach (Component c in src.components)
				if (!(c is Transform))
				{
					Component n = (Component)New(c.GetType());
					n.m_GameObject = go;
					go.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static object New(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		// Engine classes: every instance field. Scripts and [Serializable] classes: the public fields
		// not [NonSerialized] of a type the engine saves; the others keep their initializer values.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == engineAssembly;
				// For scripts, private fields marked [SerializeField] are not copied here, so the
				// clone keeps their initializer values. Unity serializes those fields and so
				// clones them.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || (f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Saved(f.FieldType)))
						f.SetValue(dst, Copy(f.GetValue(src), map));
			}
		}

		// As the engine's serializer hands a script its fields: no null strings, arrays or saved
		// classes (GUIStyle, [Serializable] ones) among the fields it saves.
		internal static void FillDefaults(object o, int depth = 0)
		{
			for (Type t = o.GetType(); t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Saved(ft) || typeof(Object).IsAssignableFrom(ft))
						continue;
					object v = f.GetValue(o);
					if (ft == typeof(string) && v == null)
						f.SetValue(o, "");
					else if (ft.IsArray && v == null)
						f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft == typeof(string[]))
					{
						string[] a = (string[])v;
						for (int i = 0; i < a.Length; i++)
							if (a[i] == null) a[i] = "";
					}
					else if (ft.IsClass && !ft.IsArray && !ft.IsGenericType && depth < 4)
					{
						if (v == null)
							f.SetValue(o, v = New(ft));
						FillDefaults(v, depth + 1);
					}
				}
		}

		static bool Saved(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Saved(t.GetElementType());
			// List<T> comes from a System assembly, so it fails this test and a script's list
			// field keeps its initializer in the clone. Unity serializes List<T> fields of saved
			// element types and copies them.
			return !t.IsAbstract && (t.Assembly == engineAssembly || UserSerializable(t));
		}

		static bool UserSerializable(Type t)
		{
			string a = t.Assembly.GetName().Name;
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& !a.StartsWith("System") && !a.StartsWith("Microsoft") && a != "mscorlib" && a != "netstandard";
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType)
				return v;
			object done;
			if (map.TryGetValue(v, out done))
				return done;
			if (v is Object)
				return v;
			Type t = v.GetType();
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++)
					n.SetValue(Copy(a.GetValue(i), map), i);
				return n;
			}
			bool canMake = t.GetConstructor(Type.EmptyTypes) != null;
			MethodInfo add = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public), m => m.Name == "Add" && m.GetParameters().Length == 1);
			if (v is IEnumerable && canMake && add != null)
			{
				object n = Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in (IEnumerable)v)
					add.Invoke(n, new object[] { Copy(e, map) });
				return n;
			}
			if (t.Assembly == engineAssembly || UserSerializable(t))
			{
				object n = New(t);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
