/*
 * Records the ParticleSystem's max particle count on Awake and overwrites it with the serialized
 * limit each time the component is enabled.
 */
using UnityEngine;

public class ParticleLimiter : MonoBehaviour
{
	[SerializeField]
	private int maxParticles = 1000;
	private int originalMaxParticles;

	void Awake()
	{
		ParticleSystem particleSystem = GetComponent<ParticleSystem>();
		var ma = particleSystem.main;
		originalMaxParticles = ma.maxParticles;
	}
	private void OnEnable()
	{
		ParticleSystem particleSystem = GetComponent<ParticleSystem>();
		// MainModule is a struct handle, but setting a property on it still changes the particle
		// system.
		var ma = particleSystem.main;
		ma.maxParticles = maxParticles;
	}
}
