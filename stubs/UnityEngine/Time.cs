// Plain stand-in for the Unity engine (not the engine): Time (one fixed step per frame).
namespace UnityEngine
{
	public static class Time
	{
		internal static double m_Time, m_RealTime;
		internal static float m_DeltaTime, m_SmoothDeltaTime;

		// Game time: advances by fixedDeltaTime * timeScale each frame.
		public static float time { get { return (float)m_Time; } }

		public static float deltaTime { get { return m_DeltaTime; } }

		public static float smoothDeltaTime { get { return m_SmoothDeltaTime; } }

		// The host's clock: advances by fixedDeltaTime each frame, whatever timeScale is.
		public static float realtimeSinceStartup { get { return (float)m_RealTime; } }

		public static float timeScale { get; set; } = 1f;

		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance()
		{
			m_DeltaTime = fixedDeltaTime * timeScale;
			m_SmoothDeltaTime = Engine.frameCount == 1 ? m_DeltaTime : m_SmoothDeltaTime + (m_DeltaTime - m_SmoothDeltaTime) * 0.2f;
			m_Time += m_DeltaTime;
			m_RealTime += fixedDeltaTime;
		}

		internal static void Reset()
		{
			m_Time = m_RealTime = 0;
			m_DeltaTime = m_SmoothDeltaTime = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
