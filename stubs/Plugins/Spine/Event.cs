// Stand-in for the Spine runtime: Event, an event keyed at a time in an animation, fired as the animation passes it.
namespace Spine
{
	public class Event
	{
		public EventData Data { get; private set; }
		public float Time { get; private set; }
		public int Int;
		public float Float;
		public string String;

		public Event(float time, EventData data)
		{
			Time = time;
			Data = data;
			if (data != null)
			{
				Int = data.Int;
				Float = data.Float;
				String = data.String;
			}
		}

		public override string ToString()
		{
			return Data != null ? Data.Name : "Event";
		}
	}
}
