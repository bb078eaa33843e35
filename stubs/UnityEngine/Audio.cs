// Plain stand-in for the Unity engine (not the engine): AudioClip, AudioSource and AudioListener; no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float m_Length;

		// Host side: a clip with a name and a length in seconds.
		internal AudioClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }
	}

	// Plays its clip for the clip's length, or on and on when it loops.
	public class AudioSource : Behaviour
	{
		bool playing;
		float playTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = clip != null;
			playTime = 0;
		}

		public void Stop()
		{
			playing = false;
			playTime = 0;
		}

		internal void Advance(float dt)
		{
			if (!playing)
				return;
			if (clip == null)
			{
				Stop();
				return;
			}
			playTime += dt;
			if (playTime < clip.length)
				return;
			if (loop && clip.length > 0)
				playTime %= clip.length;
			else
				Stop();
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}
}
