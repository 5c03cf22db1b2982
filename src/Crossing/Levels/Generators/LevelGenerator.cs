/*
 * Shared base that holds the single static Instance and the parent transforms for spawned modules,
 * traffic and police.
 */
using UnityEngine;
using FullInspector;

namespace Crossing.Levels.Generators
{
    public class LevelGenerator : BaseBehavior
    {
        /// <summary>
        /// InfiniteLevelGenerator.Awake sets this to itself.
        /// </summary>
        public static LevelGenerator Instance;

        [InspectorCategory("Setup")]
        public Transform ModuleParent;
        [InspectorCategory("Setup")]
        public Transform TrafficParent;
        [InspectorCategory("Setup")]
        public Transform PoliceParent;
    }
}
