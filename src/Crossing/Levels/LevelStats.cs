/*
 * Gathers statistics for the current run. Seconds played and distance driven are counted only
 * while the game screen is shown. It also keeps sets of pedestrians killed, cars damaged or
 * exploded, goals completed, and props damaged or broken. Each Add method records the object's
 * Unity instance ID only if it isn't listed yet, so an object hit many times counts once and each
 * category's total is its list's Count.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Traffic;
using Crossing.Interface;
using Crossing.Levels.Props;
using Crossing.Levels.Goals;

namespace Crossing.Levels
{
    public class LevelStats : BaseBehavior
    {
        [InspectorCategory("Debug")]
        public float Runtime;
        [InspectorCategory("Debug")]
        public float Distance;
        /// <summary>
        /// Instance IDs are unique among objects within a session, so they identify objects without
        /// holding references to them.
        /// </summary>
        [InspectorCategory("Debug")]
        public List<int> PedestriansKilled = new List<int>();
        [InspectorCategory("Debug")]
        public List<int> CarsDamaged = new List<int>();
        [InspectorCategory("Debug")]
        public List<int> CarsExploded = new List<int>();
        [InspectorCategory("Debug")]
        public List<int> GoalsCompleted = new List<int>();
        [InspectorCategory("Debug")]
        public List<int> PropsDamaged = new List<int>();
        [InspectorCategory("Debug")]
        public List<int> PropsBroken = new List<int>();

        public static LevelStats Instance;

        protected override void Awake()
        {
            base.Awake();
            // Set in Awake so other code reaches the stats through Instance; OnDestroy clears it.
            Instance = this;
        }

        public void AddPedestrianKilled(Pedestrian pedestrian)
        {
            var id = pedestrian.GetInstanceID();
            // Contains scans the list, so each add costs time in proportion to the entries already
            // recorded.
            if (!PedestriansKilled.Contains(id))
            {
                PedestriansKilled.Add(id);
            }
        }

        public void AddCarDamaged(Car car)
        {
            var id = car.GetInstanceID();
            if (!CarsDamaged.Contains(id))
            {
                CarsDamaged.Add(id);
            }
        }

        public void AddCarExploded(Car car)
        {
            var id = car.GetInstanceID();
            if (!CarsExploded.Contains(id))
            {
                CarsExploded.Add(id);
            }
        }

        public void AddGoalCompleted(Goal goal)
        {
            var id = goal.GetInstanceID();
            if (!GoalsCompleted.Contains(id))
            {
                GoalsCompleted.Add(id);
            }
        }

        public void AddPropsDamaged(Prop prop)
        {
            var id = prop.GetInstanceID();
            if (!PropsDamaged.Contains(id))
            {
                PropsDamaged.Add(id);
            }
        }

        public void AddPropsBroken(Prop prop)
        {
            var id = prop.GetInstanceID();
            if (!PropsBroken.Contains(id))
            {
                PropsBroken.Add(id);
            }
        }

        private void Update()
        {
            // Time and distance freeze on any other screen.
            if (GameMenu.Instance.CurrentScreen is GameScreen)
            {
                Runtime += Time.deltaTime;

                if (PlayerCar.Instance)
                {
                    // Integrates speed over time: 20 units per second held for 0.5 s adds 10.
                    Distance += PlayerCar.Instance.CarController.speed * Time.deltaTime;
                }
            }
        }

        private void OnDestroy()
        {
            Instance = null;
        }
    }
}
