/*
 * A one-shot trigger. The first collider on TriggerLayers to enter sets the time scale and
 * optional duration through TimeManager, then the zone's game object is destroyed so it cannot
 * fire again.
 */
using FullInspector;
using UnityEngine;

namespace Crossing.Levels
{
    public class SlowmoZone : BaseBehavior
    {
        public LayerMask TriggerLayers;
        public float Timescale;
        public float? Duration;

        private void OnTriggerEnter(Collider collider)
        {
            if ((TriggerLayers & 1 << collider.gameObject.layer) == 1 << collider.gameObject.layer)
            {
                TimeManager.Instance.Set(Timescale, Duration);
                Destroy(gameObject);
            }
        }
    }
}
