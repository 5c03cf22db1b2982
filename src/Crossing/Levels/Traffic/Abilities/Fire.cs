/*
 * An ability that fires Projectile backward from Barrel. The projectile spawns BarrelLength behind
 * the barrel, faces opposite its forward axis and is given a lifetime of 5 seconds, with a muzzle
 * flash at the same position and rotation.
 */
using Crossing.Effects;
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Traffic.Abilities
{
    public class Fire : Ability
    {
        [InspectorCategory("Setup")]
        public Transform Barrel;
        [InspectorCategory("Setup")]
        public float BarrelLength;
        [InspectorCategory("Setup")]
        public GameObject Projectile;

        public override void Power()
        {
            var pos = Barrel.position - Barrel.forward * BarrelLength;
            var rot = Quaternion.LookRotation(-Barrel.forward);

            EffectsFactory.Spawn(Projectile, pos, rot, 5f);
            EffectsFactory.SpawnMuzzleFlash(pos, rot);
        }
    }
}
