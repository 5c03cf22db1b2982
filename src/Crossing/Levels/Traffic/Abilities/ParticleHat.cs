/*
 * An ability that spawns one prefab picked at random from Prefabs at Origin's position and
 * rotation, passing DestroyTime to the effects factory. Origin defaults to this transform when
 * none is set.
 */
using Crossing.Effects;
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Traffic.Abilities
{
    public class ParticleHat : Ability
    {
        [Header("Particle Hat")]
        public Transform Origin;
        public GameObject[] Prefabs;
        public bool ParentUnderOrigin = true;
        public float DestroyTime = 5f;

        protected override void Start()
        {
            base.Start();

            if (!Origin)
                Origin = transform;
        }

        public override void Power()
        {
            if (Prefabs.Length <= 0)
                return;

            var prefab = Prefabs[Random.Range(0, Prefabs.Length)];
            var spawned = EffectsFactory.Spawn(prefab, Origin.position, Origin.rotation, DestroyTime);

            // When parented, the effect follows the moving hat; otherwise it stays where it
            // spawned.
            if (ParentUnderOrigin)
                spawned.transform.SetParent(Origin);
        }
    }
}
