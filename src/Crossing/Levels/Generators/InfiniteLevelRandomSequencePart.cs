/*
 * Picks random modules from Pool and finishes after a random number of picks. That number is
 * chosen again on Initialize and on every Reset. It can also avoid picking the same prefab twice
 * in a row.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Crossing.Levels.Generators
{
    public class InfiniteLevelRandomSequencePart : InfiniteLevelPart
    {
        [Header("Random Sequence")]
        public int MinLimit;
        public int MaxLimit;

        public bool DisableImmediateRepeat = false;

        public List<InfiniteLevelModule> Pool = new List<InfiniteLevelModule>();

        private int limit;
        private int count;

        private InfiniteLevelModule lastModule;

        public override void Initialize()
        {
            base.Initialize();

            // The integer Random.Range excludes its upper bound, so the +1 makes MaxLimit
            // inclusive. For example, Min 2 and Max 4 give a limit of 2, 3 or 4.
            limit = Random.Range(MinLimit, MaxLimit + 1);
        }

        public override void Reset()
        {
            base.Reset();

            limit = Random.Range(MinLimit, MaxLimit + 1);
            count = 0;
        }

        public override InfiniteLevelModule Choose()
        {
            // Choose a random prefab out of the pool.
            InfiniteLevelModule prefab = Pool[Random.Range(0, Pool.Count)];

            // With fewer than two pool entries, no different prefab exists, so the re-roll is
            // skipped.
            if (DisableImmediateRepeat && Pool.Count >= 2)
            {
                // Draws again until the pick differs from the previous one. With two entries, each
                // draw has a one-in-two chance of ending the loop.
                while (prefab == lastModule)
                {
                    prefab = Pool[Random.Range(0, Pool.Count)];
                }
            }

            lastModule = prefab;

            // Check if we spawned enough modules from this part.
            count++;
            // Finished turns true on the limit-th pick. With a limit of 3, the third call still
            // returns a module and then ends the part.
            if (count >= limit)
                Finished = true;

            return prefab;
        }

        public override IEnumerable<InfiniteLevelModule> Modules()
        {
            return Unique(Pool);
        }
    }
}
