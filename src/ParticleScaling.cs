using UnityEngine;

/// <summary>Sizes the particle systems under its object by a factor of their own size.</summary>
public class ParticleScaling : MonoBehaviour
{
	public void SetScale(float scale)
	{
		foreach (ParticleSystem particle in gameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			particle.transform.localScale = particle.transform.localScale * scale;
		}
	}
}
