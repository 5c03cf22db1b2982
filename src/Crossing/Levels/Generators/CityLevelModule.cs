/*
 * Serialized pair of a module prefab and the materials listed for static batching.
 */
using FullInspector;

using UnityEngine;
using UnityEngine.Serialization;

namespace Crossing.Levels.Generators
{
    public class CityLevelModule : MonoBehaviour
    {
        [Header("Build")]
        public GameObject Prefab;

        public Material[] StaticBatchingMaterials;
    }

}
