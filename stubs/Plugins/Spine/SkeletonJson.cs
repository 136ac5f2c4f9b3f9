// Stand-in for the Spine runtime: SkeletonJson, which reads skeleton data in the skeleton JSON format; of it, the events and the animations' event keys.
using System;
using System.Text.Json;

namespace Spine
{
	public static class SkeletonJson
	{
		// An animation lasts until its last key, as the runtime reckons it.
		public static SkeletonData ReadSkeletonData(string name, string json)
		{
			SkeletonData data = new SkeletonData(name);
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				JsonElement root = document.RootElement;
				JsonElement events;
				if (root.TryGetProperty("events", out events))
				{
					foreach (JsonProperty e in events.EnumerateObject())
						data.Events.Add(new EventData(e.Name));
				}

				JsonElement animations;
				if (!root.TryGetProperty("animations", out animations))
					return data;
				foreach (JsonProperty a in animations.EnumerateObject())
				{
					SpineAnimation animation = new SpineAnimation(a.Name, 0f);
					JsonElement keys;
					if (a.Value.TryGetProperty("events", out keys))
					{
						foreach (JsonElement key in keys.EnumerateArray())
						{
							JsonElement time;
							float at = key.TryGetProperty("time", out time) ? time.GetSingle() : 0f;
							animation.Events.Add(new Event(at, data.FindEvent(key.GetProperty("name").GetString())));
							animation.Duration = Math.Max(animation.Duration, at);
						}
					}
					data.Animations.Add(animation);
				}
			}
			return data;
		}
	}
}
