// Stand-in for the Spine runtime: Skeleton, one posed instance of skeleton data: skin, colour, flip, scale and bones.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Skeleton
	{
		public SkeletonData Data { get; private set; }
		public Skin Skin { get; set; }
		public float R = 1f, G = 1f, B = 1f, A = 1f;
		public float X, Y;
		public float ScaleX = 1f, ScaleY = 1f;
		public float Time;

		List<Bone> _bones = new List<Bone>();

		public Skeleton(SkeletonData data)
		{
			Data = data;
		}

		public List<Bone> Bones
		{
			get { return _bones; }
		}

		// A flipped skeleton has a negative scale on that axis.
		public bool FlipX
		{
			get { return ScaleX < 0f; }
			set { ScaleX = Mathf.Abs(ScaleX) * (value ? -1f : 1f); }
		}

		public bool FlipY
		{
			get { return ScaleY < 0f; }
			set { ScaleY = Mathf.Abs(ScaleY) * (value ? -1f : 1f); }
		}

		public void SetSkin(string skinName)
		{
			Skin = Data.FindSkin(skinName);
		}

		public void SetSkin(Skin newSkin)
		{
			Skin = newSkin;
		}

		public void SetColor(Color color)
		{
			R = color.r;
			G = color.g;
			B = color.b;
			A = color.a;
		}

		public Color GetColor()
		{
			return new Color(R, G, B, A);
		}

		public Bone FindBone(string boneName)
		{
			if (string.IsNullOrEmpty(boneName))
				return null;

			foreach (Bone b in _bones)
			{
				if (b.Name == boneName)
					return b;
			}

			// No skeleton files are read, so the bone asked for is made.
			Bone made = new Bone(boneName);
			_bones.Add(made);
			return made;
		}

		public void SetToSetupPose()
		{
			SetBonesToSetupPose();
		}

		public void SetBonesToSetupPose()
		{
			foreach (Bone b in _bones)
				b.SetToSetupPose();
		}

		public void Update(float delta)
		{
			Time += delta;
		}
	}
}
