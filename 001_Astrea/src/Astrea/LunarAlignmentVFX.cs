/*
 * Reshapes the inherited dice-to-player particle system between two phases. Awake caches the
 * authored lifetime range, radial velocity, shape radius and shape thickness. InitializeParticle
 * writes those cached values back, and ParticleArrivedOnPlayer swaps in the inspector's on-player
 * values. Because both hooks overwrite the same modules, the Awake cache is what lets the system
 * return to its travel settings after an arrival.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class LunarAlignmentVFX : DiceToPlayerToBurstVFX
    {
        [Header("Particles on Player")]
        [SerializeField] private float particlesOnPlayerStartLifeTimeMin;
        [SerializeField] private float particlesOnPlayerStartLifeTimeMax;
        [SerializeField] private float particlesOnPlayerRadialVelocity;
        [SerializeField] private float particlesOnPlayerShapeRadius;
        [SerializeField] private float particlesOnPlayerShapeRadiusThickness;

        private float particleDiceToPlayerStartLifeTimeMin;
        private float particleDiceToPlayerStartLifeTimeMax;
        private float particleDiceToPlayerRadialVelocity;
        private float particleDiceToPlayerShapeRadius;
        private float particleDiceToPlayerShapeRadiusThickness;

        private void Awake()
        {
            // Awake must run before InitializeParticle; otherwise the restore would write the
            // zeros held by the unset fields.
            particleDiceToPlayerStartLifeTimeMin = diceToPlayerParticleSystem.main.startLifetime.constantMin;
            particleDiceToPlayerStartLifeTimeMax = diceToPlayerParticleSystem.main.startLifetime.constantMax;
            // The radial multiplier pushes particles away from the shape centre, or toward it when
            // the value is negative.
            particleDiceToPlayerRadialVelocity = diceToPlayerParticleSystem.velocityOverLifetime.radialMultiplier;
            particleDiceToPlayerShapeRadius = diceToPlayerParticleSystem.shape.radius;
            particleDiceToPlayerShapeRadiusThickness = diceToPlayerParticleSystem.shape.radiusThickness;            
        }

        protected override void InitializeParticle()
        {
            var main = diceToPlayerParticleSystem.main;
            // The two-constant curve gives each particle a random lifetime within the range, for
            // example between 0.5 and 1.2 seconds.
            main.startLifetime = new ParticleSystem.MinMaxCurve(particleDiceToPlayerStartLifeTimeMin, particleDiceToPlayerStartLifeTimeMax);
            
            var velocityOverLifetime = diceToPlayerParticleSystem.velocityOverLifetime;
            velocityOverLifetime.radialMultiplier = particleDiceToPlayerRadialVelocity;
            
            var shape = diceToPlayerParticleSystem.shape;
            shape.radius = particleDiceToPlayerShapeRadius;
            shape.radiusThickness = particleDiceToPlayerShapeRadiusThickness;
        }

        protected override void ParticleArrivedOnPlayer()
        {
            var main = diceToPlayerParticleSystem.main;
            // Sets the same modules as InitializeParticle, but to the on-player fields instead of
            // the cached ones.
            main.startLifetime = new ParticleSystem.MinMaxCurve(particlesOnPlayerStartLifeTimeMin, particlesOnPlayerStartLifeTimeMax);
            
            var velocityOverLifetime = diceToPlayerParticleSystem.velocityOverLifetime;
            velocityOverLifetime.radialMultiplier = particlesOnPlayerRadialVelocity;
            
            var shape = diceToPlayerParticleSystem.shape;
            shape.radius = particlesOnPlayerShapeRadius;
            shape.radiusThickness = particlesOnPlayerShapeRadiusThickness;
        }
    }
}
