// Stand-in for the Spine runtime: EventData, the name and default values of a skeleton's event.
namespace Spine
{
	public class EventData
	{
		public string Name { get; private set; }
		public int Int;
		public float Float;
		public string String;

		public EventData(string name)
		{
			Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
