// Stand-in for the Spine runtime: Bone, a skeleton bone's local pose.
namespace Spine
{
	public class Bone
	{
		public string Name { get; private set; }
		public float X, Y, Rotation, ScaleX = 1f, ScaleY = 1f;

		public Bone(string name)
		{
			Name = name;
		}

		// Bones are made without skeleton files, so their setup pose is at the origin, unturned, unscaled.
		public void SetToSetupPose()
		{
			X = 0f;
			Y = 0f;
			Rotation = 0f;
			ScaleX = 1f;
			ScaleY = 1f;
		}
	}
}
