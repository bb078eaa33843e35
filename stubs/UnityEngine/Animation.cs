// Plain stand-in for the Unity engine (not the engine): Animation, AnimationState, AnimationClip and their enums.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps playback state only: Animation.Advance moves each AnimationState's time, weight and
	/// fades every frame, and no clip moves any transform, unlike Unity, which samples the clip's
	/// curves onto the objects.
	/// </summary>
	public enum WrapMode { Default, Once, Loop, ClampForever }

	public enum PlayMode { StopSameLayer, StopAll }

	/// <summary>
	/// Blend is the only mode here; Unity also has Additive.
	/// </summary>
	public enum AnimationBlendMode { Blend }

	public class AnimationClip : Object
	{
		float m_Length;

		// Host side: a clip with a name and a length in seconds.
		internal AnimationClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation owner;
		AnimationClip m_Clip;
		string m_Name;
		List<Transform> mixingTransforms = new List<Transform>();
		bool fading, stopWhenFaded;
		float fadeTarget, fadeRate;

		public bool enabled;
		public float weight;
		/// <summary>
		/// This is internal here, unlike Unity, where AnimationState.time is public and scripts can
		/// set it.
		/// </summary>
		internal float time;
		public float speed = 1;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			m_Clip = clip;
			m_Name = name;
		}

		public string name { get { return m_Name; } }
		public AnimationClip clip { get { return m_Clip; } }
		internal float length { get { return m_Clip.length; } }

		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0; }
			set { time = value * length; }
		}

		/// <summary>
		/// The transform is only kept in the list, and no playback reads it, while Unity limits the
		/// state to that transform and its children.
		/// </summary>
		public void AddMixingTransform(Transform mix)
		{
			mixingTransforms.Add(mix);
		}

		internal AnimationState CopyFor(Animation animation)
		{
			AnimationState copy = (AnimationState)MemberwiseClone();
			copy.owner = animation;
			copy.mixingTransforms = new List<Transform>(mixingTransforms);
			return copy;
		}

		internal void Stop()
		{
			enabled = false;
			time = 0;
			fading = false;
		}

		// Moves the weight to target over the given seconds; stop ends the state when it gets there.
		internal void FadeTo(float target, float seconds, bool stop)
		{
			fading = true;
			fadeTarget = target;
			stopWhenFaded = stop;
			fadeRate = seconds > 0 ? System.Math.Abs(target - weight) / seconds : float.PositiveInfinity;
			if (seconds <= 0 || weight == target)
				Fade(0);
		}

		internal void CancelFade()
		{
			fading = false;
		}

		void Fade(float dt)
		{
			float step = fadeRate * dt;
			if (System.Math.Abs(fadeTarget - weight) <= step || float.IsInfinity(fadeRate) || weight == fadeTarget)
			{
				weight = fadeTarget;
				fading = false;
				if (stopWhenFaded)
					Stop();
			}
			else
				weight += weight < fadeTarget ? step : -step;
		}

		// One frame: fades, time by speed, and the end of a clip that plays once.
		internal void Advance(float dt, WrapMode ownerMode)
		{
			if (fading)
				Fade(dt);
			if (!enabled)
				return;
			time += dt * speed;
			WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : ownerMode;
			if ((mode == WrapMode.Default || mode == WrapMode.Once) && time >= length)
				Stop();
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		// A copy made by Instantiate starts with the original's list: it gets states of its own.
		// The list is never changed in place, only replaced.
		List<AnimationState> States()
		{
			if (states.Count > 0 && (object)states[0].owner != this)
			{
				List<AnimationState> own = new List<AnimationState>();
				foreach (AnimationState s in states)
					own.Add(s.CopyFor(this));
				states = own;
			}
			return states;
		}

		public AnimationState this[string name]
		{
			get { return States().Find(s => s.name == name); }
		}

		public IEnumerator GetEnumerator()
		{
			return States().ToArray().GetEnumerator();
		}

		public int GetClipCount()
		{
			return States().Count;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			List<AnimationState> list = new List<AnimationState>(States());
			list.RemoveAll(s => s.name == newName);
			list.Add(new AnimationState(this, clip, newName));
			states = list;
		}

		public void RemoveClip(AnimationClip clip)
		{
			List<AnimationState> list = new List<AnimationState>(States());
			list.RemoveAll(s => s.clip == clip);
			states = list;
		}

		// Plays the default clip.
		public bool Play()
		{
			if (clip == null)
				return false;
			AnimationState state = States().Find(s => s.clip == clip);
			if (state == null)
			{
				AddClip(clip, clip.name);
				state = this[clip.name];
			}
			return Play(state.name, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState s in States())
				if ((object)s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
					s.Stop();
			state.CancelFade();
			state.enabled = true;
			state.weight = 1;
			return true;
		}

		// The state fades in to weight 1, the others of its layer fade out to 0 and then stop.
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null)
				return;
			if (!state.enabled)
				state.weight = 0;
			state.enabled = true;
			foreach (AnimationState s in States())
				if ((object)s != state && s.layer == state.layer && s.enabled)
					s.FadeTo(0, fadeLength, true);
			state.FadeTo(1, fadeLength, false);
		}

		public void Stop()
		{
			foreach (AnimationState s in States())
				s.Stop();
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
				state.Stop();
		}

		public void Rewind(string name)
		{
			AnimationState state = this[name];
			if (state != null)
				state.time = 0;
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in States())
				s.Advance(dt, wrapMode);
		}
	}
}
