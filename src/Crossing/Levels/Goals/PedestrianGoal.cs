/*
 * Ties a goal to the pedestrian under its Payload. When that pedestrian dies, the goal completes
 * with coins if the player car is intact and fails otherwise. A kill close to the goal can also
 * start slow motion and save a recording.
 */
using UnityEngine;
using Crossing.Levels.Pedestrians;
using Crossing.Effects;
using Crossing.Levels.Traffic;
using TimeManager = Crossing.TimeManager;
using PhotoAlbum = Crossing.Utility.PhotoAlbum;

namespace Crossing.Levels.Goals
{
    public class PedestrianGoal : Goal
    {
        public float SlomoChance = 0.5f;
        public float SlomoSlowdown = 0.2f;
        public float MinSlomoTime = 2f;
        public float MaxSlomoTime = 4f;

        private Pedestrian pedestrian;

        protected override void Start()
        {
            base.Start();

            pedestrian = Payload.GetComponentInChildren<Pedestrian>();
        }

        public override void Check()
        {
            base.Check();

            // Nothing in this method ends the goal while the pedestrian is alive.
            if (pedestrian.Dead)
            {
                if (PlayerCar.Instance && !PlayerCar.Instance.Exploded && !PlayerCar.Instance.Exploding)
                {
                    EffectsFactory.SpawnPickupCoin(pedestrian.Head.position);
                    LevelScore.Instance.AddCoin(Coins);

                    var distance = Vector3.SqrMagnitude(PlayerCar.Instance.transform.position - transform.position);
                    // Squared distance from the goal, not from the pedestrian: 100 means within 10
                    // units, so a player 8 units away (64) qualifies.
                    if (distance < 100 && Random.value < SlomoChance)
                    {
                        var slomoTime = Random.Range(MinSlomoTime, MaxSlomoTime);
                        TimeManager.Instance.Set(SlomoSlowdown, slomoTime);
                        // The recording runs one second past the end of the slow motion.
                        PhotoAlbum.Instance.SaveRecording(scoreEvent, slomoTime + 1.0f);
                    }

                    Complete();
                }
                else
                {
                    Fail();
                }
            }
        }
    }
}
