// Plain stand-in for the Unity engine (not the engine): GameObject and SendMessageOptions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each object's components in a list with its Transform first and registers the object
	/// with Engine; lookups walk that list and the Transform's children, and messages reach script
	/// components only through Engine.Call.
	/// </summary>
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool m_Active = true;
		internal bool inScene = true;	// false for prefabs
		internal bool keep;				// DontDestroyOnLoad
		Transform m_Transform;

		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which rejects a tag that is
		/// not defined.
		/// </summary>
		public string tag { get; set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			m_Name = name;
			tag = "Untagged";
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }

		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }

		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }

		// Unity 2.x/3.x: the object's own flag; children keep theirs.
		public bool active
		{
			get { return m_Active; }
			set
			{
				if (m_Active == value)
					return;
				m_Active = value;
				if (value)
					Engine.Wake(this);
				else
					Engine.Sleep(this);
			}
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.type) == null)
					AddComponent(req.type);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			if (Engine.IsScript(c))
				Engine.FillDefaults(c);
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		// The type is looked up by name in every loaded assembly.
		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: no component type named " + className);
				return null;
			}
			return AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		internal Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					found.Add(c);
			return found.ToArray();
		}

		// Active objects only, this one first, then its children depth first.
		internal void CollectInChildren(Type type, List<Component> found)
		{
			if (!m_Active)
				return;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					found.Add(c);
			foreach (Transform child in m_Transform.children.ToArray())
				child.gameObject.CollectInChildren(type, found);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, found);
			return found.ToArray();
		}

		internal Component GetComponentInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, found);
			return found.Count > 0 ? found[0] : null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		// Calls the method on every script of an active object.
		internal void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (m_Active)
				foreach (Component c in components.ToArray())
					if (Engine.IsScript(c) && Alive(c) && Engine.Call(c, methodName, value))
						received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in GetComponentsInChildren(typeof(Component)))
				if (Engine.IsScript(c) && Alive(c) && Engine.Call(c, methodName, value))
					received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// "/a/b" starts at a root object; "a/b" or "name" at any object. Active objects only.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.m_Name != first || (rooted && go.transform.parent != null))
					continue;
				Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.m_Active)
					return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.m_Active && go.tag == tag)
					found.Add(go);
			return found.ToArray();
		}
	}
}
