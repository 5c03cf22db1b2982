/*
 * Keeps a traffic car parked by holding full brake and handbrake after the base control runs.
 */
using FullInspector;

using UnityEngine;

namespace Crossing.Levels.Traffic {
    public class ParkedCar : TrafficCar {
        protected override void Control() {
            base.Control();

            BrakeInput = 1f;
            HandbrakeInput = 1f;
        }
    }
}
