/*
 * Runs the shared behaviour of a vehicle. Each frame, Update lets a subclass's Control write the
 * four input fields (or zeroes them while exploding), burns fuel, forwards the inputs to the
 * RCCCarControllerV2 and counts time spent outside the level zones until it calls Despawn.
 * OnCollisionEnter turns layer-filtered hits into sparks, damage, spoken lines and delayed
 * bounces. AddDamage starts the Explode coroutine once Damage passes ExplodeDamageLimit, and that
 * coroutine spawns the wreck and effects. Attachments are joined to the car's Rigidbody through
 * joints and tracked per slot in the Attachments dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using FullInspector;

using cydarel.Utilities;

using Crossing.Effects;
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Traffic.Attachments;

namespace Crossing.Levels.Traffic
{
	public abstract class Car : MonoBehaviour
	{
		[Header("Setup")]
		public string Name;
		public bool StartSpawned;

		[Header("Despawn")]
		public float DespawnDuration;
		public bool ForcedDespawn;

		[Header("Fuel")]
		public float MaxFuel;
		public float Fuel;
		public float FuelConsumption;

		[InspectorCategory("Effects")]
		public LayerMask HitEffectLayers;

		[Header("Explosion")]
		public GameObject DestroyedPrefab;
		public int ExplodeScore = 0;
		public float ExplodeChaos;
		public string ExplodeScoreText;
		public float ExplodeForce;
		public float ExplodeDamage;
		/// <summary>
		/// Because the default is positive infinity, a car never explodes from damage unless a
		/// finite limit is set.
		/// </summary>
		public float ExplodeDamageLimit = float.PositiveInfinity;
		public float ExplodeRadius;
		public GameObject[] ExplosionPrefabs;
		public GameObject[] FirePrefabs;
		public GameObject[] SmokePrefabs;
		public float MinSmokeDuration;
		public float MaxSmokeDuration;
		/// <summary>
		/// Exploding is true only while the Explode coroutine runs, and Exploded is set at its end;
		/// either flag blocks AddDamage and Repair.
		/// </summary>
		public bool Exploded;
		public bool Exploding;
		public bool DestroyOnExplosion;

		[Header("Damage")]
		public float Damage;
		public LayerMask DamageLayers;
		public GameObject[] DamagePrefabs;

		GameObject spawnedDamagePrefab;
		float lastSparkTime;

		[Header("Bounce")]
		public float BounceForceMultiplyerOnCollision = 0f;
		public float BounceUpwardsForce = 2f;
		public LayerMask BounceLayers;

		[Header("Dialog")]
		public Color DialogColor;
		public string[] IntroLines = new string[0];
		public string[] HitLines = new string[0];
		public string[] ExplodeLines = new string[0];

		[Header("Input")]
		public float GasInput;
		// Reverse/Brake
		public float BrakeInput;
		// Wheel turn
		public float SteeringInput;
		public float HandbrakeInput;

		float lastSpeakTime;
		
		[HideInInspector]
		public List<AttachmentPosition> AttachmentPositions = new List<AttachmentPosition>();

		[HideInInspector]
		public Dictionary<AttachmentSlot, Attachment> Attachments = new Dictionary<AttachmentSlot, Attachment>();

		[Header("Attachments")]
		public AttachmentSlot[] AttachmentSlots;

		[HideInInspector]
		public RCCCarControllerV2 CarController;
		[HideInInspector]
		public Rigidbody Rigidbody;
		[HideInInspector]
		protected DespawningObject Despawning;
		[HideInInspector]
		public LevelZoneRegisty Registry;
		[HideInInspector]
		public ScoreEventActor ScoreActor;
		[HideInInspector]
		public List<Pedestrian> Passangers;

		/// <summary>
		/// This is false when no DespawningObject was found in Awake.
		/// </summary>
		public bool Visible { get { return Despawning && Despawning.Visible; } }

		public SafeEvent OnBeginExploding = new SafeEvent();
		public SafeEvent OnExplode = new SafeEvent();
		public SafeEvent<Collision> OnCollision = new SafeEvent<Collision>();
		/// <summary>
		/// <para>The Destroyed Instance of this car.</para>
		/// </summary>
		protected GameObject destroyedInstance;
		
		/// <summary>
		/// outOfBoundsTime counts seconds spent outside the Far zone and is reset whenever the car
		/// is inside it. beenInBounds keeps a car spawned outside the zone from counting until it
		/// has entered once, unless ForcedDespawn is set.
		/// </summary>
		private float outOfBoundsTime;
		private bool beenInBounds;
		private float currentFuelConsumption;

		protected Car()
		{
		}

		/// <summary>
		/// Each component is taken from this object or its children, so any lookup can be null;
		/// Update and Speak check Registry and CarController for that, but the collision and
		/// explosion code uses Rigidbody directly.
		/// </summary>
		protected virtual void Awake()
		{
			this.CarController = GetComponentInChildren<RCCCarControllerV2>();
			this.Rigidbody = GetComponentInChildren<Rigidbody>();
			this.Despawning = GetComponentInChildren<DespawningObject>();
			this.Registry = GetComponentInChildren<LevelZoneRegisty>();
			this.ScoreActor = GetComponentInChildren<ScoreEventActor>();

			AttachmentPositions.AddRange(GetComponentsInChildren<AttachmentPosition>());

			this.Passangers = new List<Pedestrian>();
		}

		protected virtual void Start()
		{
		}
		
		protected virtual void Update()
		{
			// While exploding, the inputs are held at zero so the car coasts and burns no fuel.
			if (!Exploding)
			{
				Control();
			}
			else
			{
				GasInput = 0;
				BrakeInput = 0;
				HandbrakeInput = 0;
				SteeringInput = 0;
			}

			// Fuel
			float targetFuelConsumption = 0;
			if (GasInput > 0.1f || BrakeInput > 0.1f)
			{
				// Fuel burns only when gas or brake is above 0.1 and MaxFuel is positive.
				if (MaxFuel > 0)
				{
					targetFuelConsumption = FuelConsumption;
				}
			}

			// The rate eases toward its target at 5 per second. For example, at a deltaTime of
			// 0.02 it closes 10% of the gap each frame.
			currentFuelConsumption = Mathf.Lerp(currentFuelConsumption, targetFuelConsumption, 5 * Time.deltaTime);

			Fuel -= currentFuelConsumption * Time.deltaTime;

			if (CarController)
			{
				CarController.gasInput = GasInput;
				CarController.brakeInput = BrakeInput;
				CarController.handbrakeInput = HandbrakeInput;
				CarController.steerInput = SteeringInput;
			}

			// Despawning outside the zone
			if (Registry)
			{
				if (beenInBounds || ForcedDespawn)
				{
					// Outside the Far zone the timer only counts once beenInBounds or
					// ForcedDespawn holds.
					if (!Registry.InZone(LevelZone.ZoneType.Far))
					{
						outOfBoundsTime += Time.deltaTime;
					}
				}
				if (Registry.InZone(LevelZone.ZoneType.Far))
				{
					beenInBounds = true;
					outOfBoundsTime = 0;
				}

				// A negative DespawnDuration disables despawning. Even after the timeout, the car
				// is not despawned while it is inside the Front zone.
				if (DespawnDuration >= 0 && outOfBoundsTime > DespawnDuration
				    && !Registry.InZone(LevelZone.ZoneType.Front))
				{
					Despawn();
				}
			}
		}

		protected virtual void Control()
		{
		}

		protected virtual void OnCollisionEnter(Collision collision)
		{
			// Only the first contact point is used for the spark position and facing.
			ContactPoint contact = collision.contacts[0];
			// OR-ing in the layer bit leaves the mask unchanged only when that layer is already in
			// it, so this tests whether the layer is in HitEffectLayers. Sparks are spaced at
			// least 0.2 s apart.
			if (((int)HitEffectLayers | (1 << collision.gameObject.layer)) == (int)HitEffectLayers
			    && Time.time - lastSparkTime > 0.2f)
			{
				EffectsFactory.SpawnSparks(contact.point, Quaternion.LookRotation(contact.normal));
				lastSparkTime = Time.time;
			}

			if (((int)DamageLayers | (1 << collision.gameObject.layer)) == (int)DamageLayers)
			{
				// A body without a Rigidbody counts as this car's mass. After clamping, the ratio
				// is at most 0.5. For example, at an own mass of 1000 and an other mass of 3000,
				// the mass clamps to 500, and a relative speed of 20 gives 10 damage.
				float otherMass = collision.rigidbody ? collision.rigidbody.mass : Rigidbody.mass;
				otherMass = Mathf.Clamp(otherMass, 0, 0.5f * Rigidbody.mass);
				float damageRatio = otherMass / Rigidbody.mass;

				AddDamage(damageRatio * collision.relativeVelocity.magnitude * 1f);

				// Tell stats
				if (LevelStats.Instance)
				{
					LevelStats.Instance.AddCarDamaged(this);
				}

				// A hit line is spoken only if the other body is static or moving slower than this
				// car.
				if (HitLines.Length > 0
				    && !Exploded
				    && (!collision.rigidbody || collision.rigidbody.velocity.sqrMagnitude < Rigidbody.velocity.sqrMagnitude))
				{
					string hitLine = HitLines[UnityEngine.Random.Range(0, HitLines.Length)];
					Speak(hitLine);
				}

				if (MenuPoliceController.Instance)
				{
					MenuPoliceController.Instance.Spawn();
				}
			}

			if (((int)BounceLayers | (1 << collision.gameObject.layer)) == (int)BounceLayers)
			{
				// DelayedBounce pushes the other body away from this car's position after the next
				// physics step.
				if (collision.rigidbody && BounceForceMultiplyerOnCollision > 0)
				{
					float force = collision.rigidbody.mass * BounceForceMultiplyerOnCollision;
					StartCoroutine(DelayedBounce(collision.rigidbody, force));
				}

				if (HitLines.Length > 0 && !Exploded)
				{
					string hitLine = HitLines[UnityEngine.Random.Range(0, HitLines.Length)];
					Speak(hitLine);
				}
			}

			OnCollision.Invoke(collision);
		}

		public void AddPassanger(Pedestrian pedestrian)
		{
			if (!Passangers.Contains(pedestrian))
			{
				Passangers.Add(pedestrian);
			}

			// The kick is applied even when the pedestrian was already in the list.
			Rigidbody.AddExplosionForce(200000, transform.position, 100);
		}

		public void RemovePassanger(Pedestrian pedestrian)
		{
			Passangers.Remove(pedestrian);

			Rigidbody.AddExplosionForce(150000, transform.position, 100);
		}

		public void AddDamage(float damage)
		{
			if (Exploding || Exploded)
				return;

			// The damage effect is checked against the damage from before this hit, so it appears
			// on the first hit that lands after Damage has passed half the limit. It is spawned
			// only once.
			if (Damage > ExplodeDamageLimit / 2 && !spawnedDamagePrefab)
			{
				Quaternion rotation = Quaternion.LookRotation(Vector3.up);
				spawnedDamagePrefab = EffectsFactory.SpawnRandom(DamagePrefabs, transform.position, rotation);
				if (spawnedDamagePrefab)
					spawnedDamagePrefab.transform.SetParent(transform);
			}

			Damage += damage;
			// Explode sets Exploding before its first yield, so later hits return early at the top
			// of this method.
			if (Damage > ExplodeDamageLimit)
			{
				StartCoroutine(Explode());
			}
		}

		public IEnumerator DelayedBounce(Rigidbody rigidbody, float force)
		{
			// Wait for Physics
			yield return new WaitForFixedUpdate();

			if (!rigidbody)
				yield break;

			rigidbody.AddExplosionForce(force, transform.position, 100, BounceUpwardsForce);
		}

		/// <summary>
		/// Repair the car by the specified amount.
		/// </summary>
		/// <param name="amount">Amount.</param>
		public void Repair(float amount)
		{
			if (Exploding || Exploded)
				return;

			// Damage never drops below zero. Repairing also removes the damage effect, even when
			// Damage stays above half the limit.
			Damage = Mathf.Max(Damage - amount, 0);

			if (CarController)
			{
				CarController.repairNow = true;
			}

			if (spawnedDamagePrefab)
				Destroy(spawnedDamagePrefab);
		}

		public void Refuel(float amount)
		{
			Fuel += amount;
			// Fuel is capped at MaxFuel, but it has no lower bound here.
			if (Fuel > MaxFuel)
			{
				Fuel = MaxFuel;
			}
		}

		/// <summary>
		/// Speak the specified line and force.
		/// </summary>
		/// <param name="line">Line.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		public void Speak(string line, bool force = false)
		{
			// A car with passengers stays silent. Forced lines skip only the 3 s cooldown.
			if (Passangers.Count > 0)
				return;

			if (!force && Time.time - lastSpeakTime < 3.0f)
			{
				return;
			}
			// The cooldown is stamped before the zone and visibility checks, so a line dropped
			// there still blocks unforced lines for 3 s.
			lastSpeakTime = Time.time;

			if (Registry && !Registry.InZone(LevelZone.ZoneType.Far))
			{
				// Not in far zone
				return;
			}

			// Visibility is judged from the first child Renderer only.
			Renderer renderer = transform.GetComponentInChildren<Renderer>();
			if (!renderer || !renderer.isVisible)
			{
				// Not visible
				return;
			}

			EffectInterface.Instance.ChatDialog(transform, line, DialogColor);
		}

		/// <summary>
		/// The explosion runs in this order: fire, line, events and police or score notices, then a
		/// random smoke-length wait, then the wreck, blast, smoke, stats, score and OnExplode.
		/// Last, the car is destroyed if a wreck or DestroyOnExplosion is set.
		/// </summary>
		IEnumerator Explode()
		{
			if (Exploding)
				yield break;

			Exploding = true;

			Quaternion rotation = Quaternion.LookRotation(Vector3.up);
			GameObject fire = EffectsFactory.SpawnRandom(FirePrefabs, transform.position, rotation);
			if (fire)
				fire.transform.parent = transform;
				
			if (ExplodeLines.Length > 0)
			{
				string explodeLine = ExplodeLines[UnityEngine.Random.Range(0, ExplodeLines.Length)];
				Speak(explodeLine, true);
			}

			OnBeginExploding.Invoke();

			if (PoliceController.Instance)
			{
			   PoliceController.Instance.Add(10);
			}

			if (ScoreActor)
			{
				ScoreActor.Break();
			}

			yield return new WaitForSeconds(UnityEngine.Random.Range(MinSmokeDuration, MaxSmokeDuration));

			if (DestroyedPrefab)
			{
				// The wreck is raised by 0.1 units. It takes this car's parent, or the loaded
				// level's transform when the car has none, and inherits the car's linear and
				// angular velocity.
				destroyedInstance = EffectsFactory.Spawn(DestroyedPrefab, transform.position + Vector3.up * 0.1f, transform.rotation);
				Transform parent = transform.parent;
				if (!parent && LevelParent.Instance.LoadedLevel)
				{
					parent = LevelParent.Instance.LoadedLevel.transform;
				}
				destroyedInstance.transform.SetParent(parent);

				Rigidbody rigidbody = destroyedInstance.GetComponent<Rigidbody>();
				if (rigidbody)
				{
					rigidbody.velocity = this.Rigidbody.velocity;
					rigidbody.angularVelocity = this.Rigidbody.angularVelocity;
				}
			}

			EffectsFactory.Explosion(transform.position, ExplodeRadius, ExplodeForce, ExplodeDamage);

			// Without a wreck prefab, the car stays in place and its materials are blackened
			// instead.
			if (!DestroyedPrefab)
			{
				MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
				foreach (var meshRenderer in meshRenderers)
				{
					meshRenderer.material.color = Color.black;
				}
			}

			GameObject smoke = EffectsFactory.SpawnRandom(SmokePrefabs, transform.position, rotation);
			if (smoke)
				smoke.transform.parent = transform;
			// When a wreck exists, smoke is moved onto it because this object may be destroyed
			// below.
			if (DestroyedPrefab && smoke)
			{
				smoke.transform.parent = destroyedInstance.transform;
			}
			if (spawnedDamagePrefab)
				Destroy(spawnedDamagePrefab);

			if (fire)
				Destroy(fire);

			// The extra mass applies only when this object survives the explosion.
			Rigidbody.mass *= 1.2f;

			// Tell stats
			if (LevelStats.Instance)
			{
				LevelStats.Instance.AddCarExploded(this);
			}

			if (ExplodeScore > 0 && ScoreActor != null && ScoreActor.Important)
			{
				ScoreEvent scoreEvent = new ScoreEvent(transform.position, ExplodeScore, ExplodeScoreText);
				LevelScore.Instance.AddTemp(scoreEvent);
			}

			OnExplode.Invoke();

			if (DestroyOnExplosion || DestroyedPrefab)
			{
				Destroy(gameObject);
			}

			// Destroy is deferred to the end of the frame, so these flags are still set on a car
			// that is being destroyed.
			Exploding = false;
			Exploded = true;
		}

		public virtual void Despawn()
		{
		}

		public virtual void CreateAttachment(AttachmentSlot slot, Attachment attachment)
		{
			StartCoroutine(CreateAttachmentSequence(slot, attachment));
		}

		/// <summary>
		/// The method stops if the attachment is null, no AttachmentPosition matches the slot, or
		/// the slot is already occupied.
		/// </summary>
		IEnumerator CreateAttachmentSequence(AttachmentSlot slot, Attachment attachment)
		{
			if (!attachment)
				yield break;
			
			AttachmentPosition position = AttachmentPositions.Find((p) => p.Slot == slot);
			if (!position)
				yield break;
			
			if (this.Attachments.ContainsKey(slot))
				yield break;
			
			GameObject instance = GameObject.Instantiate(attachment.gameObject,
			                                             position.transform.position,
			                                             position.transform.rotation);
			// The instance is parented to the car's parent, not to the car, and keeps its world
			// pose. Only the joint ties it to the car.
			instance.transform.SetParent(this.transform.parent, true);
			instance.name = attachment.name;
			
			Attachment attachmentInstance = instance.GetComponentInChildren<Attachment>();
			
			// This assumes the instantiated object carries an Attachment with a Joint.
			Joint joint = attachmentInstance.Joint;
			joint.connectedBody = Rigidbody;
			
			// The slot is registered before the wait, so a second call for the same slot during
			// the delay is rejected.
			Attachments.Add(slot, attachmentInstance);
			
			// Temporarily disable breaking
			float previousBreakForce = joint.breakForce;
			float previousBreakTorque = joint.breakTorque;
			
			// For the first 0.1 s the joint cannot break. The saved limits are restored only if
			// the joint still exists.
			joint.breakForce = Mathf.Infinity;
			joint.breakTorque = Mathf.Infinity;
			
			yield return new WaitForSeconds(0.1f);
			
			// Enable joint breaking
			if (joint)
			{
				joint.breakForce = previousBreakForce;
				joint.breakTorque = previousBreakTorque;
			}
		}

		public Attachment DetachAttachment(AttachmentSlot slot)
		{
			if (!Attachments.ContainsKey(slot))
				return null;
			
			// A destroyed attachment leaves a stale entry, which is removed here, and null is
			// returned.
			if (!Attachments[slot])
			{
				Attachments.Remove(slot);
				return null;
			}
			
			Attachment attachment = Attachments[slot];
			
			// After removing the joint, the method runs the attachment's break handling directly,
			// passing float.MaxValue as the break force.
			GameObject.Destroy(attachment.Joint);
			
			attachment.OnJointBreak(float.MaxValue);
			
			Attachments.Remove(slot);
			
			return attachment;
		}

		public void DetachAttachments()
		{
			// This walks the inspector slot list, not the dictionary, so attachments in slots
			// missing from AttachmentSlots stay attached.
			foreach (var slot in this.AttachmentSlots)
			{
				DetachAttachment(slot);
			}
		}
	}
}
