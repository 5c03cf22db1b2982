/*
 * A prop that runs the normal prop hit handling and then, whenever the player car hits it while
 * its score actor exists and is unbroken, pays out Coins and spawns a coin effect at CoinOffset in
 * local space.
 */
using Crossing.Effects;
using UnityEngine;

namespace Crossing.Levels.Props
{
  public class ATM : Prop
  {
    [Header("ATM")]
    public int Coins;
    public Vector3 CoinOffset;

    public override void OnCollisionEnter(Collision collision)
    {
      base.OnCollisionEnter(collision);

      var car = collision.gameObject.GetComponentInParent<Traffic.PlayerCar>();

      if (!car || !scoreActor || scoreActor.Broken)
      {
        return;
      }

      LevelScore.Instance.AddCoin(Coins);

      EffectsFactory.SpawnPickupCoin(transform.TransformPoint(CoinOffset), new Quaternion());
    }
  }
}
