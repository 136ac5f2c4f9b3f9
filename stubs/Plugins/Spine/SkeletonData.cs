// Stand-in for the Spine runtime: SkeletonData, the animations, skins and events of a skeleton.
using System.Collections.Generic;

namespace Spine
{
	// The data makes each animation and skin it is asked for and lacks (all of them when no
	// skeleton file was read); a made animation lasts SpineAnimation.StandInDuration.
	public class SkeletonData
	{
		public string Name { get; set; }
		public List<SpineAnimation> Animations { get; private set; }
		public List<Skin> Skins { get; private set; }
		public List<EventData> Events { get; private set; }

		public SkeletonData(string name)
		{
			Name = name;
			Animations = new List<SpineAnimation>();
			Skins = new List<Skin>();
			Events = new List<EventData>();
		}

		public SpineAnimation FindAnimation(string animationName)
		{
			if (string.IsNullOrEmpty(animationName))
				return null;

			foreach (SpineAnimation a in Animations)
			{
				if (a.Name == animationName)
					return a;
			}

			SpineAnimation made = new SpineAnimation(animationName, SpineAnimation.StandInDuration);
			Animations.Add(made);
			return made;
		}

		public Skin FindSkin(string skinName)
		{
			if (string.IsNullOrEmpty(skinName))
				return null;

			foreach (Skin s in Skins)
			{
				if (s.Name == skinName)
					return s;
			}

			Skin made = new Skin(skinName);
			Skins.Add(made);
			return made;
		}

		public EventData FindEvent(string eventName)
		{
			foreach (EventData e in Events)
			{
				if (e.Name == eventName)
					return e;
			}
			return null;
		}
	}
}
