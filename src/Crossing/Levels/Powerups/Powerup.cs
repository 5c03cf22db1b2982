/*
 * Base for pickups: when a player car that is neither exploding nor exploded enters the trigger,
 * the subclass's Pickup runs and the object is removed with a temporary score event.
 */
using Crossing.Effects;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Crossing.Levels.Powerups
{
	public abstract class Powerup : MonoBehaviour
	{
		public string Name;
		public string ScoreText;
		public int Score;
		public Vector3 EffectOffset;
		public float SpawnChance = 0.5f;

		private void OnTriggerEnter(Collider collider)
		{
			var car = collider.GetComponentInParent<Traffic.PlayerCar>();

			if (car && !car.Exploded && !car.Exploding)
			{
				Pickup(car);

				// Destroy takes effect at the end of the frame, so transform.position below is
				// still readable.
				Destroy(gameObject);

				var scoreEvent = new ScoreEvent(
					transform.position,
					Score,
					ScoreText
				);
				LevelScore.Instance.AddTemp(scoreEvent);
			}
		}

		public abstract void Pickup(Traffic.PlayerCar car);
	}
}
