/*
 * An ability that kicks the player car with an impulse of Force. If any lines are set, it also has
 * the car say one chosen at random.
 */
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Traffic.Abilities
{
    public class Bouncy : Ability
    {
        [InspectorCategory("Setup")]
        public Vector3 Force;
        [InspectorCategory("Setup")]
        public string[] Lines;

        protected override void Start()
        {
            base.Start();
        }

        public override void Power()
        {
            Car.Rigidbody.AddForce(Force, ForceMode.Impulse);

            if (Lines.Length > 0)
            {
                var line = Lines[Random.Range(0, Lines.Length)];
                Car.Speak(line, false);
            }
        }
    }
}
