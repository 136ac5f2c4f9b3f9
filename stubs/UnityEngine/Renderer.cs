// Stand-in for the Unity engine: Renderer; it draws nothing and keeps its material.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material _material;

		// The renderer's own material, made on first use.
		public Material material
		{
			get
			{
				if (_material == null)
					_material = new Material { name = "Default-Material (Instance)" };
				return _material;
			}
			set { _material = value; }
		}
	}
}
