/*
 * A part that yields Module once and is finished after that single Choose.
 */
using System.Collections.Generic;

namespace Crossing.Levels.Generators
{
    public class InfiniteLevelSingleModulePart : InfiniteLevelPart
    {
        public InfiniteLevelModule Module;

        public override InfiniteLevelModule Choose()
        {
            // Finished is set on the first call, so the generator moves to the next part after
            // this one module.
            Finished = true;
            return Module;
        }

        public override IEnumerable<InfiniteLevelModule> Modules()
        {
            return new List<InfiniteLevelModule>()
            {
                Module
            };
        }
    }
}
