/*
 * City level generator that registers itself in Awake as both CityInstance and the base Instance.
 * It also clears any modules left under ModuleParent in the scene. ModuleParent defaults to this
 * transform. OnDestroy clears CityInstance only if it still points to this object.
 */
using System;
using System.Collections.Generic;

using FullInspector;

using UnityEngine;
using UnityEngine.Serialization;

using Random = UnityEngine.Random;

using Crossing.Levels.Traffic;
using Crossing.Services;
using Crossing.Utility;

namespace Crossing.Levels.Generators
{
    public class CityLevelGenerator : LevelGenerator
    {
        public static CityLevelGenerator CityInstance;

        [InspectorCategory("Setup")]
        public List<CityLevelModule> Modules = new List<CityLevelModule>();

        protected override void Awake()
        {
            base.Awake();

            CityInstance = this;

            Instance = this;

            if (!ModuleParent)
            {
                this.ModuleParent = transform;
            }

            //Remove all modules placed by the editor.

            for (int i = 0; i < ModuleParent.childCount; i++)
            {
                // Destroy is deferred until the end of the frame, so childCount stays the same
                // during the loop and every child is visited.
                Destroy(ModuleParent.GetChild(i).gameObject);
            }
        }

        private void OnDestroy()
        {
            if (CityInstance == this)
            {
                CityInstance = null;
            }
        }
    }
}
