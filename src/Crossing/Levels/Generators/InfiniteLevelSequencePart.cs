/*
 * Returns the modules of Sequence in order. Without Repeat it finishes after the last one; with
 * Repeat it wraps around and never finishes. Reset rewinds to the first module.
 */
using System.Collections.Generic;
using UnityEngine;
using FullInspector;

namespace Crossing.Levels.Generators
{
    public class InfiniteLevelSequencePart : InfiniteLevelPart
    {
        public bool Repeat = false;

        public List<InfiniteLevelModule> Sequence = new List<InfiniteLevelModule>();

        private int index = 0;

        public override void Reset()
        {
            base.Reset();

            index = 0;
        }

        public override InfiniteLevelModule Choose()
        {
            InfiniteLevelModule module = Sequence[index];
            index++;

            // With three modules, the third Choose returns the last one. It then either sets
            // Finished or sets the index back to 0. The index therefore never stays out of range.
            if (index >= Sequence.Count)
            {
                if (!Repeat)
                    Finished = true;
                else
                    index = 0;
            }

            return module;
        }

        public override IEnumerable<InfiniteLevelModule> Modules()
        {
            return Unique(Sequence);
        }
    }
}
