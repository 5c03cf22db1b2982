/*
 * Completes when the player's car stays inside this goal's trigger below SpeedLimit for longer
 * than ParkDuration. It then pays one coin per living, car-free pedestrian within PedestrianRange.
 * The trigger callbacks record which car is parking and switch the camera, while Check advances
 * the parking timer, refreshes the goal text and rescans nearby pedestrians. The goal fails once
 * no such pedestrian has been in range for over a second and the player has reached this goal's
 * module. A pedestrian seen dead in range can also start a random slow motion, at most once per
 * pedestrian.
 */
using System.Collections.Generic;
using UnityEngine;
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Generators;
using Crossing.Cameras;
using Crossing.Effects;
using Crossing.Levels.Traffic;

namespace Crossing.Levels.Goals
{
    public class ParkGoal : Goal
    {
        [Header("Park")]
        public float ParkDuration;
        /// <summary>
        /// Compared squared against the car's squared velocity, so a SpeedLimit of 2 admits any
        /// speed under 2.
        /// </summary>
        public float SpeedLimit;
        public float PedestrianRange;
        public LayerMask PedestrianMask;
        /// <summary>
        /// Must hold at least one line whenever pedestrians are in range at completion: with an
        /// empty array, Random.Range(0, 0) returns 0 and indexing the array fails.
        /// </summary>
        public string[] PedestrianCompleteLines = new string[0];

        [Header("Park Dialog")]
        public string DeliveringLine;

        [Header("Park Debug")]
        public bool PlayerIsParking;
        public float PlayerParkDuration;

        [Header("Park Slomo")]
        public float SlomoChance = 0.5f;
        public float MinSlomoTime = 1.0f;
        public float MaxSlomoTime = 3.0f;

        private List<Pedestrian> pedestrians = new List<Pedestrian>();
        private List<Pedestrian> deadPedestrians = new List<Pedestrian>();

        private PlayerCar player;
        /// <summary>
        /// Seconds since the last Check that found a pedestrian in range; the fail test needs it to
        /// be above 1.
        /// </summary>
        private float withoutPedestriansTime;

        public override void Check()
        {
            base.Check();

            // Once the goal has failed, it skips all further parking, pedestrian and completion
            // logic.
            if (Failed)
            {
                return;
            }

            if (PlayerIsParking && player)
            {
                if (Mathf.Abs(player.Rigidbody.velocity.sqrMagnitude) < SpeedLimit * SpeedLimit)
                {
                    // The timer grows only while the car stays slow. Any faster frame drops it
                    // back to zero, so the whole ParkDuration must be spent slow without a break.
                    PlayerParkDuration += Time.deltaTime;
                }
                else
                {
                    PlayerParkDuration = 0;
                }
            }

            if (goalText)
            {
                if (PlayerParkDuration > 0)
                {
                    goalText.SetLine(DeliveringLine);
                }
                else
                {
                    goalText.SetLine(TitleLine);
                }
            }

            // The list is rebuilt from scratch on each Check, so it holds only the pedestrians in
            // range now. Contains stops a pedestrian with several colliders from being counted
            // twice.
            pedestrians.Clear();

            var colliders = Physics.OverlapSphere(transform.position, PedestrianRange, PedestrianMask.value);
            foreach (var collider in colliders)
            {
                var pedestrian = collider.GetComponentInParent<Pedestrian>();
                if (pedestrian && !pedestrian.Dead && !pedestrians.Contains(pedestrian) && !pedestrian.CurrentCar)
                {
                    pedestrians.Add(pedestrian);
                }

                // Slomo if player kills ped with Park Goal
                if (pedestrian && PlayerCar.Instance && !PlayerCar.Instance.Exploded && !PlayerCar.Instance.Exploding && pedestrian.Dead && !deadPedestrians.Contains(pedestrian))
                {
                    // Recording the dead pedestrian first means the slow-motion roll happens at
                    // most once per body, however many frames it stays in range.
                    deadPedestrians.Add(pedestrian);
                    var distance = Vector3.SqrMagnitude(pedestrian.transform.position - PlayerCar.Instance.transform.position);
                    // Distance is measured from the player to the body, not from the goal, so the
                    // player must also be within PedestrianRange of the pedestrian.
                    if (distance < PedestrianRange * PedestrianRange && Random.value < SlomoChance)
                    {
                        TimeManager.Instance.Set(0.05f, Random.Range(MinSlomoTime, MaxSlomoTime));
                    }
                }
            }

            if (pedestrians.Count > 0)
            {
                withoutPedestriansTime = 0;
            }
            else
            {
                withoutPedestriansTime += Time.deltaTime;
            }

            // The module test keeps the goal alive while the player has not yet reached this
            // goal's module.
            if (withoutPedestriansTime > 1.0f && InfiniteLevelGenerator.InfiniteInstance && InfiniteLevelGenerator.InfiniteInstance.PlayerModuleIndex >= moduleIndex)
            {
                Crossing.Cameras.CrossingCamera.Instance.ChangePosition(CameraPosition.CameraPositionGroup.CarIngame, false);
                Fail();
            }

            if (PlayerParkDuration > ParkDuration)
            {
                Crossing.Cameras.CrossingCamera.Instance.ChangePosition(CameraPosition.CameraPositionGroup.CarIngame, false);

                var numPedestrians = pedestrians.Count;
                // AddCoin ignores zero, so completing with nobody in range pays nothing.
                LevelScore.Instance.AddCoin(numPedestrians);

                pedestrians.ForEach(p =>
                {
                    var line = PedestrianCompleteLines[Random.Range(0, PedestrianCompleteLines.Length)];
                    p.Speak(line, 0.5f);
                    EffectsFactory.SpawnPickupCoin(p.Head.position + CompletedEffectOffset);
                });

                Complete();
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            var car = collider.GetComponentInParent<PlayerCar>();
            if (!car || car.Exploded || car.Exploding)
            {
                return;
            }

            // Only remembers the car here; the timer itself advances in Check.
            player = car;
            PlayerIsParking = true;
        }

        private void OnTriggerStay(Collider collider)
        {
            var car = collider.GetComponentInParent<PlayerCar>();
            if (!car || car.Exploded || car.Exploding)
            {
                return;
            }

            // Switches to this goal's camera once the car is slow, and only when the camera isn't
            // already there, so the change is requested once rather than on every physics step.
            if (Mathf.Abs(car.Rigidbody.velocity.sqrMagnitude) < SpeedLimit * SpeedLimit && CameraPosition &&
                    CrossingCamera.Instance.Position != CameraPosition)
            {
                CrossingCamera.Instance.ChangePosition(CameraPosition);
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            var car = collider.GetComponentInParent<PlayerCar>();
            if (!car || car.Exploded || car.Exploding)
            {
                return;
            }

            player = null;

            PlayerIsParking = false;
            // Leaving resets the timer, so a later return starts the park over.
            PlayerParkDuration = 0;

            Crossing.Cameras.CrossingCamera.Instance.ChangePosition(CameraPosition.CameraPositionGroup.CarIngame, false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (goalText)
            {
                goalText.Destroy();
            }
        }
    }
}
