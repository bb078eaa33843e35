// Plain stand-in for the Unity engine (not the engine): Object, ScriptableObject, TextAsset, TrackedReference.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each object takes a rising id from a static counter, used as its hash code. Equality, bool
	/// conversion and Equals treat a destroyed object as null. Destroy, instantiate and keep calls
	/// go to Engine, and the find calls scan Engine's live objects, skipping inactive ones.
	/// </summary>
	public class Object
	{
		static int lastId;

		internal string m_Name = "";
		internal bool destroyed;
		int id = ++lastId;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public int GetInstanceID() { return id; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// A destroyed object counts as null.
		internal static bool Alive(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb)
				return !la && !lb;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && !Alive(this)); }

		public override int GetHashCode() { return id; }

		public static void Destroy(Object obj) { Engine.DestroyLater(obj); }

		public static void DestroyObject(Object obj) { Engine.DestroyLater(obj); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) { Engine.Keep(target); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, true, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		// Live scene objects on active game objects; the array has the asked element type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.m_Active)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(result);
			return result;
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class TextAsset : Object
	{
		internal string m_Text = "";

		public string text { get { return m_Text; } }

		public override string ToString() { return m_Text; }
	}

	// Compared by reference; base of AnimationState.
	public class TrackedReference
	{
		public static bool operator ==(TrackedReference a, TrackedReference b) { return ReferenceEquals(a, b); }

		public static bool operator !=(TrackedReference a, TrackedReference b) { return !ReferenceEquals(a, b); }
	}
}
