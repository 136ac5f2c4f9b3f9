// Stand-in for the Spine runtime: TrackEntry, one animation playing (or queued) on a track of an AnimationState.
namespace Spine
{
	public class TrackEntry
	{
		public int TrackIndex { get; internal set; }
		public SpineAnimation Animation { get; internal set; }
		public bool Loop { get; set; }
		public float TimeScale { get; set; }
		// Seconds played since the entry started.
		public float TrackTime { get; set; }
		// Seconds still to wait (queued entries) before it starts.
		public float Delay { get; set; }
		public float AnimationStart { get; set; }
		public float AnimationEnd { get; set; }
		public TrackEntry Next { get; internal set; }

		public event AnimationState.TrackEntryDelegate Start;
		public event AnimationState.TrackEntryDelegate End;
		public event AnimationState.TrackEntryDelegate Complete;
		public event AnimationState.TrackEntryEventDelegate Event;

		internal int _loopsDone;
		internal bool _completed;
		internal bool _ended;

		internal TrackEntry(int trackIndex, SpineAnimation animation, bool loop)
		{
			TrackIndex = trackIndex;
			Animation = animation;
			Loop = loop;
			TimeScale = 1f;
			AnimationStart = 0f;
			AnimationEnd = animation.Duration;
		}

		public float Duration
		{
			get { return AnimationEnd - AnimationStart; }
		}

		public bool IsComplete
		{
			get { return TrackTime >= Duration; }
		}

		internal void OnStart()
		{
			if (Start != null)
				Start(this);
		}

		internal void OnEnd()
		{
			if (End != null)
				End(this);
		}

		internal void OnComplete()
		{
			if (Complete != null)
				Complete(this);
		}

		internal void OnEvent(Event e)
		{
			if (Event != null)
				Event(this, e);
		}

		public override string ToString()
		{
			return Animation != null ? Animation.Name : "<none>";
		}
	}
}
