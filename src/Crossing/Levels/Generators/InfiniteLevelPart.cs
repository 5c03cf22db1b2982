/*
 * Base type for one stage of the infinite level. The generator calls Choose for each new module
 * until Finished turns true. It then calls Reset and moves on to the next part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FullInspector;

namespace Crossing.Levels.Generators
{
    public abstract class InfiniteLevelPart
    {
        [HideInInspector]
        public bool Finished = false;

        public bool RepeatAnchor = false;

        public abstract InfiniteLevelModule Choose();
        public abstract IEnumerable<InfiniteLevelModule> Modules();

        public virtual void Initialize()
        {
        }

        public virtual void Reset()
        {
            Finished = false;
        }

        /// <summary>
        /// Copies the items in order, keeping only the first of any equal items. Each item is
        /// checked against the whole result, so the cost grows with the square of the count.
        /// </summary>
        protected List<T> Unique<T>(IEnumerable<T> list)
        {
            List<T> result = new List<T>();
            foreach (T t in list)
            {
                if (!result.Contains(t))
                    result.Add(t);
            }

            return result;
        }
    }
}
