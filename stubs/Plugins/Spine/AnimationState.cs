// Stand-in for the Spine runtime: AnimationState, the tracks of animations playing on a skeleton, advanced by Update with their callbacks.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		public event TrackEntryDelegate Start;
		public event TrackEntryDelegate End;
		public event TrackEntryDelegate Complete;
		public event TrackEntryEventDelegate Event;

		public float TimeScale = 1f;

		readonly SkeletonData _data;
		readonly List<TrackEntry> _tracks = new List<TrackEntry>();

		public AnimationState(SkeletonData data)
		{
			_data = data;
		}

		public SkeletonData Data
		{
			get { return _data; }
		}

		public List<TrackEntry> Tracks
		{
			get { return _tracks; }
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return (trackIndex >= 0 && trackIndex < _tracks.Count) ? _tracks[trackIndex] : null;
		}

		// Ends what the track plays (and drops what is queued) and starts the animation at once.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, FindAnimation(animationName), loop);
		}

		public TrackEntry SetAnimation(int trackIndex, SpineAnimation animation, bool loop)
		{
			ClearTrack(trackIndex);
			TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		// Queues the animation after the last one on the track. A delay of 0 or less counts from
		// the end of the one before (its next loop end when it loops).
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			return AddAnimation(trackIndex, FindAnimation(animationName), loop, delay);
		}

		public TrackEntry AddAnimation(int trackIndex, SpineAnimation animation, bool loop, float delay)
		{
			TrackEntry last = GetCurrent(trackIndex);
			while (last != null && last.Next != null)
				last = last.Next;

			TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
			if (last == null)
			{
				entry.Delay = delay;
				SetCurrent(trackIndex, entry);
				return entry;
			}

			if (delay <= 0f)
			{
				float duration = last.Duration;
				if (last.Loop && duration > 0f && last == GetCurrent(trackIndex))
					duration *= 1 + (int)(last.TrackTime / duration);
				delay += duration;
			}
			entry.Delay = delay;
			last.Next = entry;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			TrackEntry current = GetCurrent(trackIndex);
			if (current == null)
				return;

			_tracks[trackIndex] = null;
			current.Next = null;
			FireEnd(current);
		}

		public void ClearTracks()
		{
			for (int i = 0; i < _tracks.Count; ++i)
				ClearTrack(i);
		}

		// Moves every track on by delta seconds (times the state's and the entry's time scale) and
		// sends, in order, the events passed, Complete at each loop end (once for an animation
		// that does not loop, followed by End), and Start/End when a queued entry takes over.
		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < _tracks.Count; ++i)
			{
				TrackEntry entry = _tracks[i];
				if (entry == null)
					continue;

				float d = delta * entry.TimeScale;
				if (entry.Delay > 0f)
				{
					entry.Delay -= d;
					if (entry.Delay > 0f)
						continue;
					d = -entry.Delay;
					entry.Delay = 0f;
				}

				float before = entry.TrackTime;
				entry.TrackTime += d;

				FireEvents(entry, before, entry.TrackTime);
				if (_tracks[i] != entry)
					continue;

				FireCompletion(entry);
				if (_tracks[i] != entry)
					continue;

				TrackEntry next = entry.Next;
				if (next != null && entry.TrackTime >= next.Delay)
				{
					float over = entry.TrackTime - next.Delay;
					entry.Next = null;
					_tracks[i] = null;
					FireEnd(entry);
					if (GetCurrent(i) == null)
					{
						next.Delay = 0f;
						next.TrackTime = over;
						SetCurrent(i, next);
					}
				}
			}
		}

		SpineAnimation FindAnimation(string animationName)
		{
			SpineAnimation a = _data != null ? _data.FindAnimation(animationName) : null;
			return a != null ? a : new SpineAnimation(animationName, SpineAnimation.StandInDuration);
		}

		void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (_tracks.Count <= trackIndex)
				_tracks.Add(null);

			_tracks[trackIndex] = entry;
			entry.OnStart();
			if (Start != null)
				Start(entry);
		}

		void FireEvents(TrackEntry entry, float from, float to)
		{
			float duration = entry.Duration;
			List<Event> events = entry.Animation.Events;
			if (events.Count == 0 || to <= from)
				return;

			if (entry.Loop && duration > 0f)
			{
				float start = from % duration;
				float span = to - from;
				foreach (Event e in events.ToArray())
				{
					float at = e.Time - entry.AnimationStart;
					float wait = at > start ? at - start : at - start + duration;
					for (; wait <= span; wait += duration)
						FireEvent(entry, e);
				}
			}
			else
			{
				foreach (Event e in events.ToArray())
				{
					float at = e.Time - entry.AnimationStart;
					if (at > from && at <= to && at <= duration)
						FireEvent(entry, e);
				}
			}
		}

		void FireEvent(TrackEntry entry, Event e)
		{
			entry.OnEvent(e);
			if (Event != null)
				Event(entry, e);
		}

		void FireCompletion(TrackEntry entry)
		{
			float duration = entry.Duration;
			if (entry.Loop)
			{
				if (duration <= 0f)
					return;
				int loops = (int)(entry.TrackTime / duration);
				if (loops <= entry._loopsDone)
					return;
				entry._loopsDone = loops;
				FireComplete(entry);
			}
			else if (!entry._completed && entry.TrackTime >= duration)
			{
				entry._completed = true;
				FireComplete(entry);
				FireEnd(entry);
			}
		}

		void FireComplete(TrackEntry entry)
		{
			entry.OnComplete();
			if (Complete != null)
				Complete(entry);
		}

		// End is sent once for an entry.
		void FireEnd(TrackEntry entry)
		{
			if (entry._ended)
				return;

			entry._ended = true;
			entry.OnEnd();
			if (End != null)
				End(entry);
		}
	}
}
