// Stand-in for the Unity engine: Animation with named clips (holds playing state, moves nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;

		public float length { get { return clip == null ? 0f : clip.length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState current;
		float started;
		string queued;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
				{
					// Unity's indexer gives null for a name with no clip, but this one makes and
					// keeps a state, which has no clip unless the name matches clip.
					s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : null };
					states[name] = s;
				}
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { name = newName, clip = clip };
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string name)
		{
			current = this[name];
			started = Time.time - current.time / current.speed;
			queued = null;
			// Always returns true, even when the state has no clip, where Unity returns false.
			return true;
		}

		public void PlayQueued(string name)
		{
			if (Running()) queued = name;
			else Play(name);
		}

		public void Stop() { current = null; queued = null; }

		public bool IsPlaying(string name)
		{
			return Running() && current.name == name;
		}

		// The current clip runs for its length when known, else until Stop; a queued clip follows it.
		bool Running()
		{
			if (current == null) return false;
			float end = started + current.length / current.speed;
			if (current.length <= 0f || Time.time < end) return true;
			if (queued == null) { current = null; return false; }
			current = this[queued];
			queued = null;
			started = end;
			return Running();
		}
	}
}
