/*
 * Pushes its rigidbody away whenever an object on TriggerLayers enters its trigger.
 */
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Props
{
  public class Litter : BaseBehavior
  {
    [InspectorCategory("Setup")]
    public LayerMask TriggerLayers;
    [InspectorCategory("Setup")]
    public float Force;

    private Rigidbody rigidbody;

    #region Unity Messages

    protected override void Awake()
    {
      base.Awake();

      rigidbody = GetComponentInChildren<Rigidbody>();
    }

    private void OnTriggerEnter(Collider collider)
    {
      if ((TriggerLayers.value & 1 << collider.gameObject.layer) != 0)
      {
        // The push comes from the entering collider's position, and the force fades with distance
        // out to a 10-unit radius.
        rigidbody.AddExplosionForce(Force, collider.transform.position, 10f, -5f);
      }
    }

    #endregion
  }
}
