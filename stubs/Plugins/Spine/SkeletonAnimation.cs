// Stand-in for the Spine runtime: SkeletonAnimation, a skeleton with an AnimationState that the frame loop advances.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : SkeletonRenderer
	{
		// Multiplies the frame time given to the state.
		public float timeScale = 1f;
		// Whether AnimationName plays in a loop.
		public bool loop;

		Spine.AnimationState _state;
		string _animationName;

		public Spine.AnimationState state
		{
			get
			{
				Initialize(false);
				return _state;
			}
		}

		public Spine.AnimationState AnimationState
		{
			get { return state; }
		}

		// The animation on track 0, or empty when the track is idle. Setting it plays that
		// animation on track 0 (loop decides looping); empty clears the track.
		public string AnimationName
		{
			get
			{
				TrackEntry entry = state.GetCurrent(0);
				return entry != null ? entry.Animation.Name : string.Empty;
			}
			set
			{
				_animationName = value;
				if (string.IsNullOrEmpty(value))
				{
					state.ClearTrack(0);
					return;
				}

				TrackEntry entry = state.GetCurrent(0);
				if (entry != null && entry.Animation.Name == value && entry.Loop == loop)
					return;
				state.SetAnimation(0, value, loop);
			}
		}

		public override void Initialize(bool overwrite)
		{
			if (skeleton != null && _state != null && !overwrite)
				return;

			base.Initialize(true);
			_state = new Spine.AnimationState(skeleton.Data);
			if (!string.IsNullOrEmpty(_animationName))
				_state.SetAnimation(0, _animationName, loop);
		}

		public override void ClearState()
		{
			base.ClearState();
			if (_state != null)
				_state.ClearTracks();
		}

		void Update()
		{
			Update(Time.deltaTime);
		}

		public void Update(float deltaTime)
		{
			deltaTime *= timeScale;
			Skeleton.Update(deltaTime);
			state.Update(deltaTime);
		}
	}
}
