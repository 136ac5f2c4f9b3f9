// Stand-in for the Spine runtime: an animation, named with its length and the events keyed in it.
using System.Collections.Generic;

namespace Spine
{
	// Called SpineAnimation, not Animation, so that files using both Spine and UnityEngine still
	// mean the engine's Animation by that name.
	public class SpineAnimation
	{
		// How long an animation that no skeleton file gives lasts.
		public const float StandInDuration = 0.5f;

		public string Name { get; private set; }
		public float Duration { get; set; }
		// Events keyed in the animation, each at its Time.
		public List<Event> Events { get; private set; }

		public SpineAnimation(string name, float duration)
		{
			Name = name;
			Duration = duration;
			Events = new List<Event>();
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
