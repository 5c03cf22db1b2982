/*
 * A pickup that refuels the touching player car by Amount.
 */
using Crossing.Effects;
using UnityEngine;

namespace Crossing.Levels.Powerups
{
	public class Fuel : Powerup
	{
		[Header("Fuel")]
		public float Amount;

		public override void Pickup(Traffic.PlayerCar car)
		{
			car.Refuel(Amount);
		}
	}
}
