/*
 * An ability that blasts everything on ForceLayers within ForceRadius of the car. Pedestrians
 * found there are killed, and each rigidbody other than the car's own gets an explosion force
 * scaled by its mass, so heavy and light bodies change speed alike. It can also spawn an effect
 * that moves with the car and have the car speak a random line.
 */
using Crossing.Effects;
using Crossing.Levels.Pedestrians;
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Traffic.Abilities
{
    public class Shockwave : Ability
    {
        [InspectorCategory("Setup")]
        public float ForceMultiplier;
        [InspectorCategory("Setup")]
        public float ForceRadius;
        [InspectorCategory("Setup")]
        public LayerMask ForceLayers;
        [InspectorCategory("Setup")]
        public string[] Lines;
        [InspectorCategory("Setup")]
        public GameObject EffectPrefab;
        [InspectorCategory("Setup")]
        public Vector3 EffectOffset;

        protected override void Start()
        {
            base.Start();
        }

        public override void Power()
        {
            // Only colliders on ForceLayers in the radius are affected.
            var overlaps = Physics.OverlapSphere(transform.position, ForceRadius, ForceLayers);
            var pushed = new System.Collections.Generic.HashSet<Rigidbody>();

            foreach (var overlap in overlaps)
            {
                var pedestrian = overlap.GetComponentInParent<Pedestrian>();

                if (pedestrian)
                    pedestrian.Die(0, string.Empty, null);

                // A rigidbody with several colliders is pushed once.
                var otherRigidbody = overlap.GetComponentInParent<Rigidbody>();

                if (otherRigidbody && otherRigidbody != Car.Rigidbody && pushed.Add(otherRigidbody))
                    otherRigidbody.AddExplosionForce(otherRigidbody.mass * ForceMultiplier, transform.position, ForceRadius, 1);
            }

            if (EffectPrefab)
            {
                var spawned = EffectsFactory.Spawn(EffectPrefab, transform.position + EffectOffset, Quaternion.LookRotation(transform.forward, Vector3.up), 5f);
                // Parented while keeping its world position and rotation, so the effect moves with
                // the car.
                spawned.transform.SetParent(transform, true);
            }

            if (Lines.Length > 0)
            {
                var line = Lines[Random.Range(0, Lines.Length)];
                Car.Speak(line, false);
            }
        }
    }
}
