// Stand-in for UnityEngine's legacy Animation, AnimationClip, AnimationState and AnimationCurve (Unity 4 API): which clips play, nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	// Scripts only hold curves set in the inspector; none is evaluated.
	public class AnimationCurve
	{
	}

	public class AnimationClip : Object
	{
		// Not in Unity: the setter; the host gives the clip its length.
		public float length { get; set; }
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public bool enabled;

		public float length
		{
			get { return clip.length; }
		}
	}

	public class Animation : Behaviour
	{
		// The default clip, played by Play().
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[System.NonSerialized] Animation statesOwner;

		// A clone made by Instantiate gets fresh states for the same clips instead of sharing the original's.
		Dictionary<string, AnimationState> States
		{
			get
			{
				if (statesOwner != this)
				{
					Dictionary<string, AnimationState> own = new Dictionary<string, AnimationState>();
					foreach (AnimationState s in states.Values)
					{
						own[s.name] = new AnimationState { name = s.name, clip = s.clip };
					}
					states = own;
					statesOwner = this;
				}
				return states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				States.TryGetValue(name, out state);
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States.Values)
				{
					if (s.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			States[newName] = new AnimationState { name = newName, clip = clip };
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state == null ? null : state.clip;
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			foreach (AnimationState s in States.Values)
			{
				if (s.clip == clip)
				{
					return Play(s.name);
				}
			}
			return false;
		}

		// Stops the others and plays this one from its start.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			Stop();
			state.enabled = true;
			return true;
		}

		// Only marks the state as playing; no weights are blended here.
		public void Blend(string animation)
		{
			AnimationState state = this[animation];
			if (state != null)
			{
				state.enabled = true;
			}
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values)
			{
				s.enabled = false;
			}
		}
	}
}
