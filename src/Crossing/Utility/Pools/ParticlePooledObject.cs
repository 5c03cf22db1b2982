/*
 * Implements the pool item callbacks with empty bodies, so pool notifications reach it and change
 * nothing.
 */
using cydarel;
using UnityEngine;

namespace Crossing.Utility.Pools
{
    public class ParticlePooledObject : MonoBehaviour, IFastPoolItem
    {
        private void Awake()
        {
        }

        public void OnFastInstantiate()
        {
        }

        public void OnFastDestroy()
        {
        }
    }
}
