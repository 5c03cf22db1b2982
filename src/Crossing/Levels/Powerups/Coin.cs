/*
 * A pickup that adds Amount coins to the level score, repairs the player car by Repair and spawns
 * a food pickup effect at EffectOffset.
 */
using Crossing.Effects;
using UnityEngine;

namespace Crossing.Levels.Powerups
{
	public class Coin : Powerup
	{
		[Header("Coin")]
		public int Amount = 1;
		public float Repair = 10f;

		public override void Pickup(Traffic.PlayerCar car)
		{
			if (LevelScore.Instance)
			{
				LevelScore.Instance.AddCoin(Amount);
			}
			Traffic.PlayerCar.Instance.Repair(Repair);

			EffectsFactory.SpawnPickupFood(transform.position + EffectOffset, new Quaternion());
		}
	}
}
