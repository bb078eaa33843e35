// Plain stand-in for the Unity engine (not the engine): Camera, a perspective camera at its transform looking down its forward (+z).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float depth = 0;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		// The viewport as parts of the screen (0..1), origin bottom left.
		public Rect rect = new Rect(0, 0, 1, 1);
		const float nearClip = 0.3f, farClip = 1000f;
		bool customProjection;
		Matrix4x4 projection;

		// The camera rendering now (set while the stand-in's Systems.RenderCameras runs it; afterwards the last camera it ran stays set).
		public static Camera current { get; internal set; }

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		// The enabled cameras on active objects.
		public static Camera[] allCameras
		{
			get
			{
				System.Collections.Generic.List<Camera> list = new System.Collections.Generic.List<Camera>();
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled)
						list.Add(c);
				return list.ToArray();
			}
		}

		float pixelX { get { return rect.x * Screen.width; } }
		float pixelY { get { return rect.y * Screen.height; } }
		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }

		// From the field of view and the pixel aspect, unless a matrix was set.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection)
					return projection;
				return Matrix4x4.Perspective(fieldOfView, pixelWidth / pixelHeight, nearClip, farClip);
			}
			set
			{
				projection = value;
				customProjection = true;
			}
		}

		// Camera space has the camera looking down its -z (the forward axis flipped).
		public Matrix4x4 worldToCameraMatrix
		{
			get { return cameraToWorldMatrix.inverse; }
		}

		public Matrix4x4 cameraToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
				m.m02 = -m.m02;
				m.m12 = -m.m12;
				m.m22 = -m.m22;
				return m;
			}
		}

		// Pixels from the viewport's bottom left; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint(position);
			Vector4 clip = projectionMatrix.Multiply(new Vector4(v.x, v.y, v.z, 1));
			float nx = clip.x / clip.w, ny = clip.y / clip.w;
			return new Vector3(pixelX + (nx + 1f) * 0.5f * pixelWidth, pixelY + (ny + 1f) * 0.5f * pixelHeight, -v.z);
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = (position.x - pixelX) / pixelWidth * 2f - 1f;
			float ny = (position.y - pixelY) / pixelHeight * 2f - 1f;
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			Vector4 a = inv.Multiply(new Vector4(nx, ny, -1f, 1f));
			Vector4 b = inv.Multiply(new Vector4(nx, ny, 1f, 1f));
			Vector3 near = new Vector3(a.x / a.w, a.y / a.w, a.z / a.w);
			Vector3 far = new Vector3(b.x / b.w, b.y / b.w, b.z / b.w);
			return new Ray(near, far - near);
		}

		// Screen pixels to 0..1 across the viewport; z is kept.
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3((position.x - pixelX) / pixelWidth, (position.y - pixelY) / pixelHeight, position.z);
		}
	}
}
