// Stand-in for the Spine runtime: SkeletonRenderer, the component that holds a skeleton made from its data asset.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName;
		public bool initialFlipX;
		public bool initialFlipY;

		// True once a skeleton is made from a data asset.
		public bool valid;
		public Skeleton skeleton;

		public Skeleton Skeleton
		{
			get
			{
				Initialize(false);
				return skeleton;
			}
		}

		public virtual void Awake()
		{
			Initialize(false);
		}

		// Makes the skeleton (again when overwrite is set). Without a data asset the skeleton gets
		// data of its own: that of the skeleton file shipped at the path of the placeholder prefab
		// it stands in (Resources/<path>.json), else empty data, so the component still plays and answers.
		public virtual void Initialize(bool overwrite)
		{
			if (skeleton != null && !overwrite)
				return;

			SkeletonData data;
			if (skeletonDataAsset != null)
			{
				data = skeletonDataAsset.GetSkeletonData(false);
			}
			else
			{
				TextAsset file = gameObject.placeholderPath != null ? Resources.Load<TextAsset>(gameObject.placeholderPath) : null;
				data = file != null ? SkeletonJson.ReadSkeletonData(name, file.text) : new SkeletonData(name);
			}
			skeleton = new Skeleton(data);
			if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
				skeleton.SetSkin(initialSkinName);
			skeleton.FlipX = initialFlipX;
			skeleton.FlipY = initialFlipY;
			valid = skeletonDataAsset != null;
		}

		public virtual void ClearState()
		{
			if (skeleton != null)
				skeleton.SetToSetupPose();
		}
	}
}
