// Stand-in for the Unity engine: the UnityEngine.UI namespace (src only imports it; it names no type of it).
namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
	}
}
