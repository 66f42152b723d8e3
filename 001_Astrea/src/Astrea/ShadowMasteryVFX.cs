/*
 * Switches the inherited dice-to-player particle system into an on-player look when the particles
 * arrive. Awake caches only the authored shape radius and thickness, which InitializeParticle
 * restores while turning velocity over lifetime off. ParticleArrivedOnPlayer turns that module
 * back on, sets the emission rate and applies the on-player shape.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class ShadowMasteryVFX : DiceToPlayerToBurstVFX
    {
        [Header("Particles on Player")]
        [SerializeField] private float particlesOnPlayerEmission;
        [SerializeField] private float particlesOnPlayerShapeRadius;
        [SerializeField] private float particlesOnPlayerShapeRadiusThickness;

        private float particleDiceToPlayerShapeRadius;
        private float particleDiceToPlayerShapeRadiusThickness;

        private void Awake()
        {
            particleDiceToPlayerShapeRadius = diceToPlayerParticleSystem.shape.radius;
            particleDiceToPlayerShapeRadiusThickness = diceToPlayerParticleSystem.shape.radiusThickness;            
        }

        protected override void InitializeParticle()
        {
            var velocityOverLifetime = diceToPlayerParticleSystem.velocityOverLifetime;
            // Velocity over lifetime stays off during travel and is enabled only once the
            // particles reach the player.
            velocityOverLifetime.enabled = false;

            var shape = diceToPlayerParticleSystem.shape;
            shape.radius = particleDiceToPlayerShapeRadius;
            shape.radiusThickness = particleDiceToPlayerShapeRadiusThickness;
        }

        protected override void ParticleArrivedOnPlayer()
        {
            var velocityOverLifetime = diceToPlayerParticleSystem.velocityOverLifetime;
            velocityOverLifetime.enabled = true;

            var emission = diceToPlayerParticleSystem.emission;
            // The float becomes a constant rate, so a value of 20 gives twenty particles per
            // second.
            emission.rateOverTime = particlesOnPlayerEmission;

            var shape = diceToPlayerParticleSystem.shape;
            shape.radius = particlesOnPlayerShapeRadius;
            shape.radiusThickness = particlesOnPlayerShapeRadiusThickness;
        }
    }
}
