using UnityEngine;

/// <summary>
/// The play camera, on the main camera. In free play it looks at the followed object from a
/// distance given by the zoom and from the heading angle around it.
/// </summary>
public class PersCamera : MonoBehaviour {

	private static PersCamera instance;
	public static PersCamera get { get { return instance; } }

	/// <summary>
	/// Heading around the viewed point, in radians; 0 looks along +z.
	/// </summary>
	public float angle = 0;

	/// <summary>
	/// Distance to the viewed point that the zoom eases towards; ZoomTo keeps it in minZoom..maxZoom.
	/// </summary>
	public float targetZoom = 20;
	public float minZoom = 10;
	public float maxZoom = 40;
	public float zoomSpeed = 3;

	/// <summary>
	/// Elevation of the view above the ground, in radians.
	/// </summary>
	public float pitch = 0.8f;

	/// <summary>
	/// How quickly the viewed point catches up with the followed object.
	/// </summary>
	public float followSpeed = 5;

	/// <summary>
	/// A plain white texture, tinted and drawn over the whole screen while fading.
	/// </summary>
	public Texture fadeTexture;

	/// <summary>
	/// The point the camera looks at.
	/// </summary>
	[HideInInspector]
	public Vector3 centerView;

	GameObject followed;
	float zoom;

	bool fading = false;
	float fadeStart;
	float fadeTime;
	Color fadeColor;

	void Awake() {
		instance = this;
		zoom = targetZoom;
	}

	public void FollowObject(GameObject go) {
		followed = go;
		CutTo(go.transform.position);
	}

	public void ZoomTo(float z) {
		targetZoom = Mathf.Clamp(z, minZoom, maxZoom);
	}

	/// <summary>
	/// Moves the view to pos at once, without easing.
	/// </summary>
	public void CutTo(Vector3 pos) {
		centerView = pos;
		Place();
	}

	void LateUpdate() {
		// Talks and cutscenes place the camera themselves.
		if (MissionManager.gameMode != GameMode.PLAYING) {
			return;
		}
		zoom = Mathf.Lerp(zoom, targetZoom, Mathf.Clamp01(Time.deltaTime * zoomSpeed));
		if (followed != null) {
			centerView = Vector3.Lerp(centerView, followed.transform.position, Mathf.Clamp01(Time.deltaTime * followSpeed));
		}
		Place();
	}

	void Place() {
		float ground = Mathf.Cos(pitch) * zoom;
		Vector3 offset = new Vector3(-Mathf.Sin(angle) * ground, Mathf.Sin(pitch) * zoom, -Mathf.Cos(angle) * ground);
		transform.position = centerView + offset;
		transform.LookAt(centerView);
	}

	public void FadeOut(float time) {
		FadeOut(time, Color.black);
	}

	/// <summary>
	/// Fades the screen from clear to colour (its alpha included) over time seconds; it then stays.
	/// </summary>
	public void FadeOut(float time, Color colour) {
		fading = true;
		fadeStart = Time.time;
		fadeTime = time;
		fadeColor = colour;
	}

	void OnGUI() {
		if (!fading) {
			return;
		}
		float t = Mathf.Clamp01((Time.time - fadeStart) / fadeTime);
		Color saveColor = GUI.color;
		GUI.color = Color.Lerp(new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0), fadeColor, t);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
		GUI.color = saveColor;
	}
}
