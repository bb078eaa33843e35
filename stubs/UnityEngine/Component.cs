// Plain stand-in for the Unity engine (not the engine): Component and Behaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		// Script state kept by the frame loop.
		internal bool awoken, started, enabledCalled;

		internal override string GetName() { return m_GameObject.m_Name; }
		internal override void SetName(string value) { m_GameObject.m_Name = value; }

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }

		public Animation animation { get { return GetComponent(typeof(Animation)) as Animation; } }

		public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }

		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }

		public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }

		public GUIText guiText { get { return GetComponent(typeof(GUIText)) as GUIText; } }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }

		public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }

		public Component[] GetComponentsInChildren(Type type) { return m_GameObject.GetComponentsInChildren(type); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			m_GameObject.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		// Scripts get OnEnable/OnDisable.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}
}
