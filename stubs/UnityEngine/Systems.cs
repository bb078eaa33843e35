// Plain stand-in for the Unity engine (not the engine): the per-frame work of animation, audio, particles,
// visibility and the cameras' render callbacks (the frame loop calls it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Systems
	{
		// After Update: animation times, audio, particles, then OnBecameVisible/OnBecameInvisible.
		internal static void Frame(float dt)
		{
			List<GameObject> objects = new List<GameObject>(Engine.LiveObjects());
			foreach (GameObject go in objects)
			{
				if (!go.active)
					continue;
				foreach (Animation a in go.transform.GetComponents(typeof(Animation)))
					if (a.enabled)
						a.Advance(dt);
				foreach (AudioSource s in go.transform.GetComponents(typeof(AudioSource)))
					s.Advance(dt);
				foreach (ParticleEmitter e in go.transform.GetComponents(typeof(ParticleEmitter)))
					e.Advance(dt);
			}
			Camera cam = Camera.main;
			foreach (GameObject go in objects)
			{
				if (!go)
					continue;
				foreach (Renderer r in go.transform.GetComponents(typeof(Renderer)))
				{
					bool now = r.enabled && go.active && cam != null && (cam.cullingMask & (1 << go.layer)) != 0 && InView(cam, r.bounds);
					if (now == r.visible)
						continue;
					r.visible = now;
					if (go.active)
						r.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		// Whether the box is in the camera's view volume (not all of its corners beyond one clip plane).
		static bool InView(Camera cam, Bounds b)
		{
			Matrix4x4 m = cam.projectionMatrix * cam.worldToCameraMatrix;
			int all = 63;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				float[] clip = new float[4];
				for (int row = 0; row < 4; row++)
					clip[row] = m[row, 0] * p.x + m[row, 1] * p.y + m[row, 2] * p.z + m[row, 3];
				int code = 0;
				for (int axis = 0; axis < 3; axis++)
				{
					if (clip[axis] < -clip[3])
						code |= 1 << (axis * 2);
					if (clip[axis] > clip[3])
						code |= 2 << (axis * 2);
				}
				all &= code;
			}
			return all == 0;
		}

		// After LateUpdate: each enabled camera by depth, with Camera.current set to it, calls OnPreCull and
		// OnPreRender on its enabled scripts, then their OnRenderImage in turn on temporary textures of its pixel size.
		// Camera.current stays the last camera rendered, for the GUI drawn after.
		internal static void RenderCameras()
		{
			Camera last = null;
			foreach (Camera cam in Camera.allCameras.OrderBy(c => c.depth))
			{
				if (!cam || !cam.gameObject.active || !cam.enabled)
					continue;
				Camera.current = cam;
				last = cam;
				foreach (string message in new string[] { "OnPreCull", "OnPreRender" })
					foreach (MonoBehaviour s in cam.GetComponents(typeof(MonoBehaviour)))
						if (s && s.enabled)
							Engine.Call(s, message, null);
				RenderImage(cam);
			}
			Camera.current = last;
		}

		static void RenderImage(Camera cam)
		{
			int w = (int)cam.pixelWidth, h = (int)cam.pixelHeight;
			RenderTexture source = null;
			foreach (MonoBehaviour s in cam.GetComponents(typeof(MonoBehaviour)))
			{
				MethodInfo method = RenderImageMethod(s.GetType());
				if (method == null || !s || !s.enabled)
					continue;
				if (source == null)
					source = RenderTexture.GetTemporary(w, h, 24);
				RenderTexture destination = RenderTexture.GetTemporary(w, h, 24);
				try
				{
					method.Invoke(s, new object[] { source, destination });
				}
				catch (TargetInvocationException e)
				{
					Debug.LogError(e.InnerException);
				}
				RenderTexture.ReleaseTemporary(source);
				source = destination;
			}
			if (source != null)
				RenderTexture.ReleaseTemporary(source);
			RenderTexture.active = null;
		}

		static MethodInfo RenderImageMethod(Type type)
		{
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo m = type.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, new Type[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
				if (m != null)
					return m;
			}
			return null;
		}

		// The topmost (highest z) enabled GUIElement on an active object of the given layers under a screen point.
		internal static GUIElement GUIElementAt(Vector3 screenPoint, int cullingMask)
		{
			GUIElement hit = null;
			foreach (GameObject go in Engine.LiveObjects())
				if (go.active && (cullingMask & (1 << go.layer)) != 0)
					foreach (GUIElement e in go.transform.GetComponents(typeof(GUIElement)))
						if (e.enabled && e.Contains(screenPoint.x, screenPoint.y) && (hit == null || e.transform.position.z > hit.transform.position.z))
							hit = e;
			return hit;
		}

		// Static state back to its start (for Host.Reset).
		internal static void Reset()
		{
			AudioListener.volume = 1;
			QualitySettings.currentLevel = QualityLevel.Good;
			RenderSettings.fogColor = new Color();
			RenderSettings.skybox = null;
			Shader.globals.Clear();
			Shader.texGenModes.Clear();
			Shader.textureMatrixNames.Clear();
			RenderTexture.ClearTemporaries();
			GL.primitives = GL.vertices = GL.matrixDepth = 0;
			Gizmos.color = Color.white;
			Gizmos.matrix = Matrix4x4.identity;
		}
	}
}
