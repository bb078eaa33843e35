// Plain stand-in for the Unity engine (not the engine): Event and EventType, the GUI events of a frame.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown,
		MouseUp,
		MouseDrag,
		KeyDown,
		Repaint,
		Layout,
		Used
	}

	public class Event
	{
		public EventType type;
		public Vector2 mousePosition;
		public Vector2 delta;
		public int button;
		public int clickCount;
		public KeyCode keyCode;
		public char character;
		public Ray mouseRay;
		public Ray lastMouseRay;
		public float pressure;
		public Camera camera;
		public int dragState;

		// Order of the clickable control that takes this mouse event in its pass (-1: none).
		internal int target = -1;

		public static Event current { get; internal set; }
	}
}
