// Stand-in for the Unity engine: the legacy Animation component; a played clip runs for its length in scaled time.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		private class ClipState
		{
			public string name;
			public AnimationClip clip;
			public bool playing;
			public float startTime;

			public bool isPlaying
			{
				get
				{
					// A clip counts as playing only until its length has passed in Time.time,
					// whatever its wrap mode, and nothing is sampled; in Unity a looping clip
					// stays playing until it is stopped.
					if (playing && Time.time - startTime >= clip.length)
						playing = false;
					return playing;
				}
			}
		}

		private List<ClipState> _states = new List<ClipState>();

		internal override Component CloneShallow()
		{
			Animation copy = (Animation)base.CloneShallow();
			copy._states = new List<ClipState>();
			foreach (ClipState s in _states)
				copy.AddClip(s.clip, s.name);
			return copy;
		}

		private ClipState FindState(string name)
		{
			return _states.Find(s => s.name == name);
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			ClipState s = FindState(newName);
			if (s == null)
			{
				s = new ClipState { name = newName };
				_states.Add(s);
			}
			s.clip = clip ?? new AnimationClip { name = newName };
		}

		public AnimationClip GetClip(string name)
		{
			ClipState s = FindState(name);
			return s != null ? s.clip : null;
		}

		// A placeholder stands for a prefab whose clips are not written: it makes the clip it is asked to play.
		public bool Play(string animation)
		{
			ClipState s = FindState(animation);
			if (s == null && gameObject.isPlaceholder)
			{
				AddClip(null, animation);
				s = FindState(animation);
			}
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (ClipState other in _states)
				other.playing = false;
			s.playing = true;
			s.startTime = Time.time;
			return true;
		}

		public bool IsPlaying(string name)
		{
			ClipState s = FindState(name);
			return s != null && s.isPlaying;
		}

		public bool isPlaying
		{
			get { return _states.Exists(s => s.isPlaying); }
		}

		public void Stop()
		{
			foreach (ClipState s in _states)
				s.playing = false;
		}
	}
}
