/*
 * Completes when the player's car enters its trigger, and fails once the player has moved past the
 * module holding it.
 */
using UnityEngine;
using Crossing.Levels.Generators;
using Crossing.Levels.Traffic;

namespace Crossing.Levels.Goals
{
    public class PassGoal : Goal
    {
        private InfiniteLevelModule module;

        protected override void Start()
        {
            base.Start();
            module = GetComponentInParent<InfiniteLevelModule>();
        }

        public override void Check()
        {
            // Does not call base.Check; it needs module, which Start sets, and the infinite
            // generator to exist.
            if (module.Index < InfiniteLevelGenerator.InfiniteInstance.PlayerModuleIndex)
            {
                Fail();
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            var player = collider.GetComponentInParent<PlayerCar>();
            if (player)
            {
                Complete();
            }
        }
    }
}
