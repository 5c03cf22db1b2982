/*
 * Sits on a ragdoll part and forwards its collision and trigger-stay messages to the parent
 * Pedestrian, so a hit on any limb reaches Pedestrian.OnCollisionEnter and trigger contacts reach
 * the zone registry.
 */
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Pedestrians
{
  public class PedestrianRigidbody : BaseBehavior
  {
    private Pedestrian pedestrian;

    #region Messages

    protected override void Awake()
    {
      base.Awake();

      pedestrian = GetComponentInParent<Pedestrian>();
    }

    private void OnCollisionEnter(Collision collision)
    {
      pedestrian.OnCollisionEnter(collision);
    }

    private void OnTriggerStay(Collider collider)
    {
      if (pedestrian.Registry)
      {
        pedestrian.Registry.OnTriggerStay(collider);
      }
    }

    #endregion
  }
}
