/*
 * Drives a pedestrian that idles, speaks random dialog lines, can ride hidden inside a car, and
 * turns into a ragdoll when something on its kill layers hits it. Awake freezes every child
 * rigidbody and finds the arm, hand and head bones by name; OnTriggerEnter or Die later wake those
 * bodies. Die starts two independent coroutines: one moves the body to the ghost layer and ties a
 * balloon to the right arm, the other destroys the object. EnterCar and LeaveCar come in pairs,
 * with LeaveCar undoing each step EnterCar took.
 */
using System.Collections;
using System.Collections.Generic;
using Crossing.Effects;
using Crossing.Levels.Traffic;
using cydarel.Promises;
using RootMotion.FinalIK;
using UnityEngine;
using Random = UnityEngine.Random;
using Crossing.Levels.Dialogs;

namespace Crossing.Levels.Pedestrians
{
	public class Pedestrian : MonoBehaviour
	{
		[Header("Setup")]
		public string Name;
		public bool StartSpawned;
		/// <summary>
		/// Centre of the random wait in DyingSequence, which picks between one second below and one
		/// second above it.
		/// </summary>
		public float DieDelay;
		/// <summary>
		/// Seconds from Die to destruction, counted from the same moment as DieDelay; if it is
		/// shorter than DieDelay - 1, the ghost and balloon step never runs.
		/// </summary>
		public float DissapearDelay;
		public float DespawnDuration = 1.0f;
		/// <summary>
		/// Tested as a bit mask against 1 &lt;&lt; layer; a collision on these layers kills, and a
		/// trigger entry only wakes the ragdoll.
		/// </summary>
		public LayerMask KillLayers;
		public string GhostLayer = "Ghosts";
		public AudioClip[] DieSounds;
		/// <summary>
		/// Added to the police wanted level only when the killer is the player car.
		/// </summary>
		public float WantedLevelOnKill = 10f;

		[Header("Effects")]
		public GameObject BallonPrefab;
		/// <summary>
		/// Layers whose collisions spawn a hit effect, throttled to one per 0.5 seconds.
		/// </summary>
		public LayerMask EffectLayers;

		[Header("Score")]
		public int AssistScore;
		public int DieScore;
		public string DieScoreText;

		[Header("Dialog")]
		public bool Speaks = true;
		/// <summary>
		/// Die and Update skip an empty pool, but EnterCar and OnCarCollision expect their pools to
		/// hold at least one line.
		/// </summary>
		public string[] DieLines = new string[0];
		public string[] IdleLines = new string[0];
		public string[] CarIdleLines = new string[0];
		public string[] CarPedestrianCollisionLines = new string[0];
		public string[] CarCarCollisionLines = new string[0];
		public string[] CarEnterLines = new string[0];
		public string[] GoalCompleteLines = new string[0];
		public Color DialogColor;
		/// <summary>
		/// Bounds in seconds for the random gap between idle lines.
		/// </summary>
		public float IdleSpeakMinTime;
		public float IdleSpeakMaxTime;

		[Header("Debug")]
		public Car CurrentCar;
		/// <summary>
		/// Set once by Die; it blocks a second death, further collision handling and idle speech.
		/// </summary>
		public bool Dead;
		/// <summary>
		/// Guards DyingSequence against running twice.
		/// </summary>
		public bool Dying;
		public LevelZoneRegisty Registry;
		/// <summary>
		/// Ragdoll bodies, kept kinematic and without collisions until a kill-layer trigger or Die
		/// wakes them.
		/// </summary>
		public Rigidbody[] Rigidbodies;

		private RagdollUtility ragdollUtility;
		private Animator animator;
		private SkinnedMeshRenderer[] meshRenderers;
		private AudioSource audio;
		private Collider[] colliders;
		private Transform[] transforms;
		public ScoreEventActor ScoreActor;

		public Transform LowerArmRight;
		public Transform HandRight;
		public Transform Head;

		private float lastHitTime;
		/// <summary>
		/// Supports the one-second gap between non-forced lines in Speak.
		/// </summary>
		private float lastSpeakTime;
		private float nextIdleSpeakTime;
		private float lastActiveTime;
		private bool playerCollisionsDisabled;

		/// <summary>
		/// Position at EnterCar; LeaveCar puts the pedestrian back here, not where the car is.
		/// </summary>
		private Vector3 footPosition;

		#region Unity Callbacks

		protected void Awake()
		{
			audio = GetComponentInChildren<AudioSource>();
			ragdollUtility = GetComponentInChildren<RagdollUtility>();
			animator = GetComponentInChildren<Animator>();
			meshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
			Registry = GetComponentInChildren<LevelZoneRegisty>();
			ScoreActor = GetComponentInChildren<ScoreEventActor>();
			colliders = GetComponentsInChildren<Collider>();
			Rigidbodies = GetComponentsInChildren<Rigidbody>();
			transforms = GetComponentsInChildren<Transform>();

			// Kinematic bodies with collisions off let the animator drive the bones, and the
			// ragdoll ignores contacts.
			foreach (Rigidbody rigidbody in Rigidbodies)
			{
				rigidbody.isKinematic = true;
				rigidbody.detectCollisions = false;
			}

			// Names are matched in lower case and later matches overwrite earlier ones, so the
			// last matching transform wins; a name with both lowerarm and hand counts as the lower
			// arm because that branch is tested first.
			foreach (Transform bone in transforms)
			{
				string name = bone.gameObject.name.ToLowerInvariant();

				if ((name.Contains("lowerarm") || name.Contains("forearm")) &&
					name.Contains("right"))
				{
					LowerArmRight = bone;
				}
				else if (name.Contains("hand") && name.Contains("right"))
				{
					HandRight = bone;
				}
				else if (name.Contains("head"))
				{
					Head = bone;
				}
			}

			// Start the idle animation out of sync
			AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
			animator.Play(animatorStateInfo.fullPathHash, 0, Random.Range(0f, animatorStateInfo.length));
		}

		private void Start()
		{
			// The first idle line is due a random time between the min and max after spawn.
			nextIdleSpeakTime = Time.time + Random.Range(IdleSpeakMinTime, IdleSpeakMaxTime);

			// Hack to faster trigger colliders
			transform.position = transform.position + Vector3.zero;
		}

		private void Update()
		{
			if (CurrentCar)
			{
				// Only the position is copied; EnterCar also parents the pedestrian to the car.
				transform.position = CurrentCar.transform.position;
			}

			// Idle speak
			string[] lines = CurrentCar ? CarIdleLines : IdleLines;
			if (lines != null && lines.Length > 0 &&
				Speaks && !Dead)
			{
				// Idle speech pauses while the ridden car is exploding or has exploded.
				if (!CurrentCar || (!CurrentCar.Exploding && !CurrentCar.Exploded))
				{
					if (Time.time > nextIdleSpeakTime)
					{
						string line = lines[Random.Range(0, lines.Length)];
						Speak(line);

						// The next line is scheduled only after Speak is called, even if Speak
						// then drops the line.
						nextIdleSpeakTime = Time.time + Random.Range(IdleSpeakMinTime, IdleSpeakMaxTime);
					}
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Riding or already dead pedestrians cannot die. Otherwise the ragdoll wakes, both
		/// sequences start, and a temporary score event is added with the assist score and the
		/// killer's velocity.
		/// </summary>
		public void Die(int assistScore = 0, string assistText = "", Vector3? velocity = null)
		{
			if (Dead || CurrentCar)
			{
				return;
			}

			Dead = true;

			foreach (Rigidbody rigidbody in Rigidbodies)
			{
				rigidbody.isKinematic = false;
				rigidbody.detectCollisions = true;
			}

			ragdollUtility.EnableRagdoll();

			// Both coroutines run independently, and DissappearSequence destroys the object
			// whatever stage DyingSequence has reached.
			StartCoroutine(DyingSequence());
			StartCoroutine(DissappearSequence());

			if (LevelStats.Instance)
			{
				LevelStats.Instance.AddPedestrianKilled(this);
			}

			// Score
			var scoreEvent = new ScoreEvent(
				transform.position,
				DieScore,
				DieScoreText,
				assistScore,
				assistText,
				velocity
			);

			LevelScore.Instance.AddTemp(scoreEvent);

			// Dying lines
			if (DieLines.Length > 0 && Speaks)
			{
				string line = DieLines[Random.Range(0, DieLines.Length)];
				// The line goes through Speak unforced, so it is dropped if another line came less
				// than a second ago or the pedestrian is off-screen.
				Speak(line);
			}

			// Sound effect
			if (audio && DieSounds != null && DieSounds.Length > 0)
			{
				audio.PlayOneShot(DieSounds[Random.Range(0, DieSounds.Length)]);
			}
		}

		private void Despawn()
		{
			Dissappear();
		}

		/// <summary>
		/// Destroying the object also stops any coroutine still running on it.
		/// </summary>
		public void Dissappear()
		{
			Destroy(gameObject);
		}

		#endregion

		#region Sequences

		public IEnumerator DyingSequence()
		{
			if (Dying)
			{
				yield break;
			}
			Dying = true;

			// Example: with DieDelay 3, the wait lasts between 2 and 4 seconds.
			yield return new WaitForSeconds(Random.Range(DieDelay - 1f, DieDelay + 1f));

			foreach (Transform transform in transforms)
			{
				transform.gameObject.layer = LayerMask.NameToLayer(GhostLayer);
			}

			// The balloon spawns at the right hand, and its spring joint hangs on the lower arm's
			// rigidbody; both bones must have been found in Awake.
			GameObject balloon = EffectsFactory.Spawn(BallonPrefab, HandRight.position, Quaternion.identity, 10f);
			SpringJoint balloonJoint = balloon.GetComponent<SpringJoint>();
			balloonJoint.connectedBody = LowerArmRight.GetComponent<Rigidbody>();

			foreach (Rigidbody rigidbody in Rigidbodies)
			{
				// Each ragdoll body is set to mass 1 once the balloon is attached.
				rigidbody.mass = 1.0f;
			}

		}

		public IEnumerator DissappearSequence()
		{
			yield return new WaitForSeconds(DissapearDelay);

			Dissappear();
		}

		#endregion

		#region Speak

		/// <summary>
		/// Shows the line after delay seconds through a deferred promise. The line is dropped if
		/// the object was destroyed, another line came less than a second ago and force is false,
		/// the level is under a second old, an on-foot pedestrian's first renderer is off-screen,
		/// or the registry reports it is outside the near zone. Example: lines at 5.0 and 5.6
		/// seconds keep only the first.
		/// </summary>
		public void Speak(string line, float delay = 0, bool force = false, float duration = 0)
		{
			PromiseFactory.StartNewDeferred(d =>
			{
				// Unity's overloaded null check catches a pedestrian destroyed during the delay.
				if (this == null)
				{
					return;
				}

				if (!force && Time.time - lastSpeakTime < 1.0)
				{
					return;
				}
				if (LevelParent.Instance.LevelTime < 1.0f)
				{
					return;
				}

				// The stamp is set before the visibility checks, so a line dropped for being
				// off-screen still blocks others for a second.
				lastSpeakTime = Time.time;

				// Not show if outside near zone
				var renderer = GetComponentInChildren<Renderer>();
				// Riding pedestrians skip the visibility test because EnterCar hides their skinned
				// meshes.
				if (CurrentCar == null)
				{
					if (!renderer || !renderer.isVisible)
					{
						return;
					}
				}
				if (Registry && !Registry.InZone(LevelZone.ZoneType.Near))
				{
					return;
				}

				EffectInterface.Instance.ChatDialog(Head, line, DialogColor, duration);
			}, delay);
		}

		#endregion

		#region Car Collisions

		/// <summary>
		/// Ignored when dead. Parents the pedestrian to the car, hides its meshes, turns off its
		/// solid colliders, spawns a pickup effect at the head and listens to the car's collisions.
		/// </summary>
		public void EnterCar(Car car)
		{
			if (Dead)
			{
				return;
			}

			CurrentCar = car;

			footPosition = transform.position;

			car.AddPassanger(this);

			transform.SetParent(car.transform);

			// Hide renderers
			foreach (SkinnedMeshRenderer renderer in meshRenderers)
			{
				renderer.enabled = false;
			}

			EffectsFactory.SpawnPickup(Head.position, new Quaternion());

			foreach (Collider collider in colliders)
			{
				// Trigger colliders stay enabled, so trigger messages keep arriving while the
				// pedestrian rides.
				if (!collider.isTrigger)
				{
					collider.enabled = false;
				}
			}

			CurrentCar.OnCollision.AddListener(OnCarCollision);

			if (Speaks)
			{
				string line = CarEnterLines[Random.Range(0, CarEnterLines.Length)];
				Speak(line);
			}
		}

		public void LeaveCar()
		{
			if (!CurrentCar)
			{
				return;
			}

			// Reparents to the car's parent, not to the pedestrian's parent before it entered.
			transform.SetParent(CurrentCar.transform.parent);

			CurrentCar.RemovePassanger(this);

			// The listener must be removed while CurrentCar still refers to the car, because the
			// next lines clear it.
			CurrentCar.OnCollision.RemoveListener(OnCarCollision);

			transform.position = footPosition;
			CurrentCar = null;

			foreach (SkinnedMeshRenderer renderer in meshRenderers)
			{
				renderer.enabled = true;
			}

			foreach (Collider collider in colliders)
			{
				if (!collider.isTrigger)
				{
					collider.enabled = true;
				}
			}
		}

		/// <summary>
		/// Runs through the car's collision event while riding. If the hit object has both a
		/// Pedestrian and a Car above it, both pools are tried, but Speak's one-second gap keeps
		/// only the first line.
		/// </summary>
		public void OnCarCollision(Collision collision)
		{
			if (!CurrentCar || CurrentCar.Exploding || CurrentCar.Exploded)
			{
				return;
			}

			// Speak
			var pedestrian = collision.collider.GetComponentInParent<Pedestrian>();
			if (pedestrian && Speaks)
			{
				string line = CarPedestrianCollisionLines[Random.Range(0, CarPedestrianCollisionLines.Length)];
				Speak(line);
			}

			var car = collision.collider.GetComponentInParent<Car>();
			if (car && Speaks)
			{
				string line = CarCarCollisionLines[Random.Range(0, CarCarCollisionLines.Length)];
				Speak(line);
			}
		}

		public void OnCollisionEnter(Collision collision)
		{
			if (Dead)
			{
				return;
			}

			Vector3 position = transform.position;
			Quaternion rotation = transform.rotation;

			// Without contact points, the effect uses the pedestrian's own position and rotation.
			if (collision.contacts.Length > 0)
			{
				position = collision.contacts[0].point;
				rotation = Quaternion.LookRotation(collision.contacts[0].normal);
			}

			var pedestrian = collision.gameObject.GetComponentInParent<Pedestrian>();
			// Contacts between parts of its own ragdoll are ignored.
			if (pedestrian && pedestrian == this)
			{
				return;
			}

			// Spawn hit
			if ((EffectLayers.value & 1 << collision.gameObject.layer) != 0 &&
				Time.time - lastHitTime > 0.5f)
			{
				lastHitTime = Time.time;
				// Example: hits at 2.0, 2.3 and 2.6 seconds spawn effects at 2.0 and 2.6 only.
				GameObject hit = EffectsFactory.SpawnHit(position, rotation);
				if (hit)
				{
					// Parented so the effect moves with the body.
					hit.transform.parent = transform;
				}
			}

			var playerCar = collision.gameObject.GetComponentInParent<PlayerCar>();

			// Kill hit
			if ((KillLayers.value & 1 << collision.gameObject.layer) != 0)
			{
				// A player-car kill feeds the score actor, passes the car's velocity into the
				// score event and raises the wanted level; any other kill-layer hit dies with no
				// assist.
				if (playerCar)
				{
					if (ScoreActor)
					{
						ScoreActor.OnCollisionEnter(collision);
					}

					Die(0, string.Empty, playerCar.Rigidbody.velocity);

					if (PoliceController.Instance)
					{
						PoliceController.Instance.Add(WantedLevelOnKill);
					}
				}
				else
				{
					Die();
				}
			}
		}

		/// <summary>
		/// A kill-layer object entering a trigger only wakes the ragdoll bodies, so the solid
		/// contact that follows can reach OnCollisionEnter; it does not kill by itself.
		/// </summary>
		public void OnTriggerEnter(Collider collider)
		{
			if ((KillLayers.value & 1 << collider.gameObject.layer) != 0)
			{
				foreach (Rigidbody rigidbody in Rigidbodies)
				{
					rigidbody.isKinematic = false;
					rigidbody.detectCollisions = true;
				}
			}
		}

		#endregion

		#region Inner

		private void OnDestroy()
		{
		}

		#endregion
	}
}
