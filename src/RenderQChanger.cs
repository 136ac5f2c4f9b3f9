using UnityEngine;

/// <summary>
/// Keeps the render queue of the renderers under its object (a Spine or particle effect drawn among
/// NGUI widgets). InitRenderQueue applies it again after the renderers were rebuilt.
/// </summary>
public class RenderQChanger : MonoBehaviour
{
	public int _renderQueue = 3000;

	public void InitRenderQueue()
	{
		SetRenderQueue(_renderQueue);
	}

	public void SetRenderQueue(int renderQueue)
	{
		_renderQueue = renderQueue;

		foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true))
		{
			renderer.material.renderQueue = renderQueue;
		}
	}
}
