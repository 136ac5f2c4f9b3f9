// Stand-in for the Spine runtime: SkeletonDataAsset, the asset that gives a skeleton's data to the components that show it.
namespace Spine.Unity
{
	public class SkeletonDataAsset : UnityEngine.Object
	{
		public float scale = 0.01f;

		SkeletonData _skeletonData;

		// The data is made the first time it is asked for (no skeleton files are read).
		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (_skeletonData == null)
				_skeletonData = new SkeletonData(name);
			return _skeletonData;
		}

		public void Clear()
		{
			_skeletonData = null;
		}
	}
}
