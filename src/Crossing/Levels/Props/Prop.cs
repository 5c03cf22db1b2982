/*
 * Handles a breakable scenery object that plays hit effects and sounds, reports damage and breaks
 * to level stats, and raises the wanted level when its joint breaks. The first hit from HitLayers
 * starts a DisappearTime countdown in Update; when it ends, each collider of the prop ignores each
 * collider of the player car. Hit effects are skipped during the prop's first half second of life.
 */
using Crossing.Effects;
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Traffic;
using UnityEngine;

namespace Crossing.Levels.Props
{
	public class Prop : MonoBehaviour
	{
		[Header("Setup")]
		public string Name;
		public float WantedLevelOnBreak;
		public float DisappearTime;
		public LayerMask HitLayers;
		public bool StartSpawned;

		[Header("Effects")]
		public GameObject[] BreakEffectPrefabs;
		public Vector3 BreakEffectDirection;

		[Header("Sounds")]
		public AudioClip[] HitSounds;
		public AudioClip[] BreakSounds;

		private AudioSource audio;
		private float lifeTime;
		/// <summary>
		/// Starting at float.MinValue lets the first throttled effect and sound pass; for
		/// firstHitTime it means no hit yet.
		/// </summary>
		private float lastAudioPlay = float.MinValue;
		private float lastHitTime = float.MinValue;
		private float firstHitTime = float.MinValue;
		private bool disappeared;

		protected ScoreEventActor scoreActor;

		protected virtual void Awake()
		{
			audio = GetComponentInChildren<AudioSource>();
			scoreActor = GetComponentInChildren<ScoreEventActor>();
			lifeTime = 0;
		}

		private void Update()
		{
			lifeTime += Time.deltaTime;

			// Example: with DisappearTime 5 and a first hit at 12 seconds, player collisions stop
			// on the first frame after 17 seconds; a DisappearTime of 0 never stops them.
			if (!disappeared && DisappearTime > 0.0f &&
				firstHitTime > 0.0f && (Time.time - firstHitTime) > DisappearTime)
			{
				disappeared = true;

				if (PlayerCar.Instance)
				{
					Collider[] playerColliders = PlayerCar.Instance.GetComponentsInChildren<Collider>();
					Collider[] colliders = GetComponentsInChildren<Collider>();
					foreach (Collider collider in colliders)
					{
						foreach (Collider playerCollider in playerColliders)
						{
							// Ignoring pairs keeps the prop colliding with everything except the
							// player car.
							Physics.IgnoreCollision(collider, playerCollider);
						}
					}
				}
			}
		}

		public virtual void OnCollisionEnter(Collision collision)
		{
			if (collision.contacts.Length <= 0)
			{
				return;
			}

			var contact = collision.contacts[0];

			// Contacts within 0.5 seconds of spawning skip the effects and the first-hit mark, but
			// they still count as damage below.
			if (lifeTime > 0.5f)
			{
				// First hit
				if (firstHitTime <= 0.0f &&
					(HitLayers.value & 1 << collision.gameObject.layer) != 0)
				{
					firstHitTime = Time.time;
				}

				// Spawn hit
				if (Time.time - lastHitTime > 0.5f)
				{
					EffectsFactory.SpawnHit(contact.point, Quaternion.LookRotation(contact.normal));
					lastHitTime = Time.time;
				}

				// Play hit sound
				if (HitSounds != null && HitSounds.Length > 0)
				{
					PlayAudio(HitSounds[Random.Range(0, HitSounds.Length)]);
				}
			}

			if (LevelStats.Instance)
			{
				LevelStats.Instance.AddPropsDamaged(this);
			}
		}

		/// <summary>
		/// Unity calls this when a joint on this object breaks; a zero BreakEffectDirection keeps
		/// the prop's own rotation for the effect.
		/// </summary>
		private void OnJointBreak(float force)
		{
			Quaternion rotation = transform.rotation;

			if (BreakEffectDirection != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(BreakEffectDirection);
			}

			EffectsFactory.SpawnRandom(BreakEffectPrefabs, transform.position, rotation);

			if (BreakSounds != null && BreakSounds.Length > 0)
			{
				PlayAudio(BreakSounds[Random.Range(0, BreakSounds.Length)]);
			}

			if (LevelStats.Instance)
			{
				LevelStats.Instance.AddPropsBroken(this);
			}

			if (PoliceController.Instance)
			{
				PoliceController.Instance.Add(WantedLevelOnBreak);
			}
		}

		private void PlayAudio(AudioClip clip)
		{
			// Plays at most one clip per 0.2 seconds; a clip that is dropped is not queued.
			if (lastAudioPlay > Time.time - 0.2f)
			{
				return;
			}
			lastAudioPlay = Time.time;

			if (audio)
			{
				audio.PlayOneShot(clip);
			}
		}
	}
}
