// Plain stand-in for the Unity engine (not the engine): the frame loop, script calls, coroutines, destroy and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static partial class Engine
	{
		internal class Scene
		{
			internal string name;
			internal Action build;
		}

		class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static SortedDictionary<int, Scene> scenes = new SortedDictionary<int, Scene>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static int frameCount;
		internal static int pendingLevel = -1;
		static int building;
		static List<Object> pendingDestroy = new List<Object>();
		static List<Coroutine> routines = new List<Coroutine>();
		static List<Invocation> invokes = new List<Invocation>();
		static GameObject mouseOver, mouseDown;
		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Assembly engineAssembly = typeof(Object).Assembly;
		const double Epsilon = 1e-5;	// float steps and delays do not add up exactly

		// Scene objects: not prefabs, not destroyed.
		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.inScene && !go.destroyed)
					yield return go;
		}

		// Scripts are the components written outside this assembly.
		internal static bool IsScript(Component c) { return c.GetType().Assembly != engineAssembly; }

		static bool Enabled(Component c)
		{
			Behaviour b = c as Behaviour;
			return b == null || b.m_Enabled;
		}

		static bool Runs(Component c)
		{
			return c.started && !c.destroyed && !c.m_GameObject.destroyed && c.m_GameObject.m_Active && Enabled(c);
		}

		static List<Component> Scripts()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.components)
					if (IsScript(c))
						list.Add(c);
			return list;
		}

		internal static void Frame()
		{
			Input.BeginFrame();
			frameCount++;
			Time.Advance();
			foreach (Component c in Scripts())
				if (c.awoken && !c.started && !c.destroyed && c.m_GameObject.m_Active && Enabled(c))
				{
					c.started = true;
					Call(c, "Start", null);
				}
			// FixedUpdate, the physics step and the WaitForFixedUpdate coroutines run at most once
			// per frame here, with the frame's whole deltaTime as the step. Unity instead runs
			// them zero or more times per frame on its fixed timestep.
			if (Time.deltaTime > 0)
			{
				Each("FixedUpdate");
				Physics.Step(Time.deltaTime);
				Resume(true);
			}
			Mouse();
			Each("Update");
			Resume(false);
			RunInvokes();
			Systems.Frame(Time.deltaTime);
			Each("LateUpdate");
			Systems.RenderCameras();
			List<Component> gui = Scripts().FindAll(c => FindMethod(c.GetType(), "OnGUI", null) != null);
			GUIHost.RunFrame(e =>
			{
				foreach (Component c in gui)
					if (Runs(c))
						Call(c, "OnGUI", null);
			});
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
			objects.RemoveAll(go => go.destroyed);
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevelNow(level);
			}
		}

		static void Each(string method)
		{
			foreach (Component c in Scripts())
				if (Runs(c))
					Call(c, method, null);
		}

		// OnMouseEnter/Exit/Down/Drag/Up on the collider under the mouse, seen from Camera.main.
		static void Mouse()
		{
			GameObject hit = null;
			Camera cam = Camera.main;
			RaycastHit info;
			// A GUI element under the mouse (the camera's GUILayer) comes before the colliders.
			GUILayer layer = cam != null ? (GUILayer)cam.GetComponent(typeof(GUILayer)) : null;
			GUIElement element = layer != null ? layer.HitTest(Input.mousePosition) : null;
			if (element != null)
				hit = element.gameObject;
			else if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out info, float.PositiveInfinity, -1))
				hit = info.transform.gameObject;
			if (hit != mouseOver)
			{
				if (mouseOver)
					mouseOver.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
				mouseOver = hit;
				if (hit)
					hit.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
			}
			if (mouseDown)
			{
				if (Input.GetMouseButtonDown(0) || Input.mouseHeld.Contains(0))
					mouseDown.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
				else
				{
					mouseDown.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
					mouseDown = null;
				}
			}
			if (hit && Input.GetMouseButtonDown(0))
			{
				mouseDown = hit;
				hit.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
		}

		// ---- script calls ----

		internal static bool Call(Component target, string method, object arg)
		{
			object result;
			return Call(target, method, arg, out result);
		}

		// Finds the method on any access level with 0 or 1 parameter; false when there is none.
		internal static bool Call(Component target, string method, object arg, out object result)
		{
			result = null;
			MethodInfo m = FindMethod(target.GetType(), method, arg);
			if (m == null)
				return false;
			Run(target, m, arg, out result);
			return true;
		}

		// An exception is logged and the frame goes on.
		internal static void Run(Component target, MethodInfo m, object arg, out object result)
		{
			result = null;
			try
			{
				result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(target.GetType().Name + "." + m.Name + ": " + e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogError(target.GetType().Name + "." + m.Name + ": " + e.Message);
			}
		}

		static MethodInfo FindMethod(Type type, string name, object arg)
		{
			MethodInfo[] found;
			if (!methods.TryGetValue((type, name), out found))
			{
				found = new MethodInfo[0];
				for (Type t = type; t != null && t.Assembly != engineAssembly && found.Length == 0; t = t.BaseType)
					found = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
				methods[(type, name)] = found;
			}
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in found)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
					none = none ?? m;
				else if (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))
					one = one ?? m;
			}
			if (arg != null)
				return one ?? none ?? (found.Length > 0 ? found[0] : null);
			return none ?? one ?? (found.Length > 0 ? found[0] : null);
		}

		// A component type by name or full name; this assembly first, then every loaded one.
		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found))
				return found;
			List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			assemblies.Remove(engineAssembly);
			assemblies.Insert(0, engineAssembly);
			foreach (Assembly a in assemblies)
			{
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (Type t in all)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
						return types[name] = t;
			}
			return null;
		}

		// ---- waking and sleeping ----

		internal static void Added(Component c)
		{
			GameObject go = c.m_GameObject;
			if (IsScript(c) && go.inScene && go.m_Active && building == 0)
				Awaken(c);
		}

		static void Awaken(Component c)
		{
			c.awoken = true;
			Call(c, "Awake", null);
			if (!c.destroyed && !c.enabledCalled && Enabled(c) && c.m_GameObject.m_Active)
			{
				c.enabledCalled = true;
				Call(c, "OnEnable", null);
			}
		}

		// Awake (once) and OnEnable for the scripts of an active scene object.
		internal static void Wake(GameObject go)
		{
			if (!go.inScene || !go.m_Active || go.destroyed || building > 0)
				return;
			foreach (Component c in go.components.ToArray())
			{
				if (!IsScript(c) || c.destroyed)
					continue;
				if (!c.awoken)
					Awaken(c);
				else if (Enabled(c) && !c.enabledCalled)
				{
					c.enabledCalled = true;
					Call(c, "OnEnable", null);
				}
			}
		}

		static void WakeTree(GameObject go)
		{
			Wake(go);
			foreach (Transform child in go.transform.children.ToArray())
				WakeTree(child.gameObject);
		}

		// The object was deactivated: OnDisable, and its coroutines stop.
		internal static void Sleep(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.enabledCalled)
				{
					c.enabledCalled = false;
					Call(c, "OnDisable", null);
				}
				if (c is MonoBehaviour)
					StopRoutines((MonoBehaviour)c, null);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!IsScript(b) || !b.awoken || !b.m_GameObject.m_Active || !b.m_GameObject.inScene)
				return;
			if (b.m_Enabled && !b.enabledCalled)
			{
				b.enabledCalled = true;
				Call(b, "OnEnable", null);
			}
			else if (!b.m_Enabled && b.enabledCalled)
			{
				b.enabledCalled = false;
				Call(b, "OnDisable", null);
			}
		}

		internal static void MarkPrefab(GameObject go)
		{
			go.inScene = false;
			foreach (Transform child in go.transform.children)
				MarkPrefab(child.gameObject);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = name;
			routines.Add(c);
			Step(c);
			return c;
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Step(Coroutine c)
		{
			bool more = false;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(c.owner.GetType().Name + " coroutine: " + e);
			}
			if (!more || c.done)
			{
				c.done = true;
				routines.Remove(c);
				Coroutine w = c.waiter;
				if (w != null && !w.done && w.waitOn == c)
				{
					w.waitOn = null;
					Step(w);
				}
				return;
			}
			object y = c.routine.Current;
			c.resumeFrame = frameCount + 1;
			c.until = 0;
			c.fixedWait = y is WaitForFixedUpdate;
			c.waitOn = null;
			if (y is WaitForSeconds)
				c.until = Time.m_Time + ((WaitForSeconds)y).seconds;
			Coroutine child = y as Coroutine;
			if (child != null && !child.done)
			{
				c.waitOn = child;
				child.waiter = c;
			}
		}

		static void Resume(bool fixedStep)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done)
					continue;
				if (!Object.Alive(c.owner) || !Object.Alive(c.owner.m_GameObject))
				{
					c.done = true;
					routines.Remove(c);
					continue;
				}
				if (c.fixedWait != fixedStep || frameCount < c.resumeFrame || Time.m_Time + Epsilon < c.until || (c.waitOn != null && !c.waitOn.done))
					continue;
				Step(c);
			}
		}

		// name null: all of the owner's coroutines.
		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in routines.ToArray())
				if (c.owner == (object)owner && (name == null || c.methodName == name))
				{
					c.done = true;
					routines.Remove(c);
				}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			Invocation i = new Invocation();
			i.owner = owner;
			i.method = method;
			i.due = Time.m_Time + time;
			invokes.Add(i);
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			invokes.RemoveAll(i => i.owner == (object)owner);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i))
					continue;
				if (!Object.Alive(i.owner))
					invokes.Remove(i);
				else if (Time.m_Time + Epsilon >= i.due)
				{
					invokes.Remove(i);
					if (!Call(i.owner, i.method, null))
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				}
			}
		}

		// ---- destroy and levels ----

		internal static void DestroyLater(Object o)
		{
			if ((object)o != null)
				pendingDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o))
				return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null)
			{
				Notify(go);
				Mark(go);
				if (go.transform.m_Parent != null)
					go.transform.m_Parent.children.Remove(go.transform);
			}
			else if (c != null)
			{
				// Any component is removed here, a Transform included. Unity refuses to destroy a
				// Transform component and logs an error instead.
				Notify(c);
				c.destroyed = true;
				c.m_GameObject.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		// OnDisable and OnDestroy, the children's too.
		static void Notify(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				Notify(c);
			foreach (Transform child in go.transform.children.ToArray())
				Notify(child.gameObject);
		}

		static void Notify(Component c)
		{
			if (!IsScript(c))
				return;
			if (c.enabledCalled)
			{
				c.enabledCalled = false;
				Call(c, "OnDisable", null);
			}
			if (c.awoken)
			{
				c.awoken = false;
				Call(c, "OnDestroy", null);
			}
		}

		static void Mark(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform.children)
				Mark(child.gameObject);
		}

		// DontDestroyOnLoad keeps the object's whole hierarchy.
		internal static void Keep(Object target)
		{
			GameObject go = target is Component ? ((Component)target).m_GameObject : target as GameObject;
			if (go == null)
				return;
			Transform t = go.transform;
			while (t.m_Parent != null)
				t = t.m_Parent;
			t.gameObject.keep = true;
		}

		// Destroys the scene objects not kept, builds the scene, wakes it and sends OnLevelWasLoaded.
		internal static void LoadLevelNow(int index)
		{
			Scene scene;
			if (!scenes.TryGetValue(index, out scene))
			{
				Debug.LogError("Level " + index + " couldn't be loaded: no such scene");
				return;
			}
			// Every object that goes is told before any of them is gone.
			List<GameObject> going = LiveObjects().Where(go => go.transform.m_Parent == null && !go.keep).ToList();
			foreach (GameObject go in going)
				Notify(go);
			foreach (GameObject go in going)
				DestroyNow(go);
			objects.RemoveAll(go => go.destroyed);
			building++;
			try
			{
				scene.build();
			}
			catch (Exception e)
			{
				Debug.LogError("Building scene " + index + ": " + e);
			}
			finally
			{
				building--;
			}
			foreach (GameObject go in LiveObjects())
				Wake(go);
			foreach (Component c in Scripts())
				if (c.awoken && !c.destroyed && c.m_GameObject.m_Active)
					Call(c, "OnLevelWasLoaded", index);
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects)
				Mark(go);
			foreach (Object o in resources.Values)
				o.destroyed = true;
			objects.Clear();
			scenes.Clear();
			resources.Clear();
			pendingDestroy.Clear();
			routines.Clear();
			invokes.Clear();
			frameCount = 0;
			pendingLevel = -1;
			building = 0;
			mouseOver = mouseDown = null;
		}
	}
}
