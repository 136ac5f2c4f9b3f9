// Stand-in for the Spine runtime: Skin, a named set of attachments that a skeleton wears.
namespace Spine
{
	public class Skin
	{
		public string Name { get; private set; }

		public Skin(string name)
		{
			Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
