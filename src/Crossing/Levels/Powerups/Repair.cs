/*
 * A pickup that repairs the touching player car by Amount.
 */
using Crossing.Effects;
using UnityEngine;

namespace Crossing.Levels.Powerups
{
	public class Repair : Powerup
	{
		[Header("Repair")]
		public float Amount;

		public override void Pickup(Traffic.PlayerCar car)
		{
			car.Repair(Amount);
		}
	}
}
