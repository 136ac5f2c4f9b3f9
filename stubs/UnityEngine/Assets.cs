// Stand-in for the Unity engine: asset types (textures, materials, clips, hashes); each is a blank holder of its settings.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() : this(1, 1)
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height)
		{
		}
	}

	public class Material : Object
	{
		public int renderQueue = 2000;
	}

	public sealed class AnimationClip : Object
	{
		// No clip data is written; a clip lasts this long unless set.
		public float length = 0.5f;
	}

	public sealed class AudioClip : Object
	{
		// No sound data is written; a clip lasts this long unless set.
		public float length = 0.5f;
	}

	// Only named as a field type (AssetBundleData); no asset bundles are loaded.
	public struct Hash128
	{
	}
}
