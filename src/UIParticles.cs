/*
 * Moves to the target and plays every ParticleSystem on this object and its children.
 */
using UnityEngine;

public class UIParticles : MonoBehaviour
{
	public void PlayParticles(Transform target)
	{
		transform.position = target.position;
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
		{
			particles.Play();
		}
	}
}
