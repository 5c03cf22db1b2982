/*
 * Runs the player's car. It registers itself as the static Instance and picks a control scheme
 * from the input setting. Each Update checks the camera and pause keys, fuel, the ground below,
 * anything just ahead and idle time, ending the game through the menu when fuel runs out or the
 * car sits still too long. Control holds the car during the level intro and releases all input
 * outside active play. Otherwise it hands input to the chosen controls and can add torque that
 * aligns the car with the ground. Teleport and MakeAttachmentsUnbreakable lift joint break limits
 * for a while, so attached parts survive sudden moves.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Crossing.Cameras;
using Crossing.Interface;
using Crossing.Levels.Setup;
using Crossing.Levels.Traffic.Attachments;
using Crossing.Levels.Traffic.Controls;

namespace Crossing.Levels.Traffic {
    public class PlayerCar : Car {
        public static PlayerCar Instance;

        [Header("PlayerCar: Air")]
        public bool InAir;
        public LayerMask GroundLayers;
        public float InAirGroundDistance;

        [Header("PlayerCar: Blocking")]
        public bool IsBlocked;
        public LayerMask BlockLayers;
        public float BlockDistance;

        [Header("PlayerCar: Input")]
        public bool Controllable;
        public float GasInterpolation;
        public float BrakeInterpolation;
        public float SteeringInterpolation;
        public float RollSpeed;
        public float PitchSpeed;
        public float HandbrakeSteeringTimeLimit = 0.4f;
        public float HandbrakeSteeringSpeedLimit = 70f;

        [Header("PlayerCar: Balance")]
        public bool Balance;
        public float MaxBalanceTorquePerDegree;
        public float MinBalanceOffset;

        [Header("PlayerCar: Despawn")]
        public bool Despawned;
        public float IdleDespawnTime;

        [Header("PlayerCar: Interface")]
        public string Description;
        public Sprite Image;

        private float lastRespawnTime;   // Spam corrector
        /// <summary>
        /// Last time the car moved noticeably; Update measures idle time from it for the despawn.
        /// </summary>
        private float lastMoveTime;
        private Vector3 lastPosition;
        /// <summary>
        /// Positions seen in the previous and the current Update; their difference tells whether
        /// the car moved.
        /// </summary>
        private Vector3 position;

        [HideInInspector]
        public Collider[] Colliders;

        private Abilities.Ability ability;
        private CarControls controls;

        protected override void Awake() {
            base.Awake();
            Instance = this;

            // Starting both timers at spawn means idle time counts from spawn, and Respawn is
            // refused for the first 5 seconds.
            lastMoveTime = Time.time;
            lastRespawnTime = Time.time;
            CarController.AIController = true;
            CarController.AutoReset = true;
            Colliders = GetComponentsInChildren<Collider>();

            ability = GetComponent<Abilities.Ability>();

            if (Application.isMobilePlatform) {
                CarController.useDamage = false;
            }

            // Only these three input types create controls; for any other type, controls stays
            // null.
            if (Settings.Values.InputType == InputType.Touch) {
                controls = new RacingTouchControls();
            } else if (Settings.Values.InputType == InputType.Gyro) {
                controls = new RacingGyroControls();
            } else if (Settings.Values.InputType == InputType.Keys) {
                controls = new RacingKeyControls();
            }
        }

        protected override void Start() {
            base.Start();

            if (LevelConfigurator.Instance) {
                // Creates each attachment the level configuration lists, handing over key and
                // value as they stand, before play begins.
                foreach (var pair in LevelConfigurator.Instance.Attachments) {
                    CreateAttachment(pair.Key, pair.Value);
                }
            }

            // An explosion ends the game only in the Level state, so explosions during the intro
            // or in menus do not trigger it.
            OnBeginExploding.AddListener(() => {
                if (StateManager.Instance.State == State.Level) {
                    GameMenu.Instance.GameOver("Wasted");
                }
            });
        }

        protected override void Update() {
            base.Update();

            if (InputWrapper.Instance.Camera) {
                CrossingCamera.Instance.ChangePosition(Cameras.CameraPosition.CameraPositionGroup.CarIngame);
            }

            if (InputWrapper.Instance.Quit && GameMenu.Instance.CurrentScreen is GameScreen) {
                GameMenu.Instance.ChangeScreen<PauseScreen>();
            }

            // A MaxFuel of 0 or less turns fuel off, so an empty tank ends the game only when fuel
            // is in use and the game screen is showing.
            if (Fuel <= 0f && MaxFuel > 0f && GameMenu.Instance.CurrentScreen is GameScreen) {
                GameMenu.Instance.GameOver("Out of fuel");
            }

            Ray groundRay = new Ray(CarController.COM.position, Vector3.down);
            RaycastHit groundHit;

            // The car is airborne when no ground lies anywhere straight below its centre of mass,
            // or when the ground is farther than InAirGroundDistance.
            InAir = !Physics.Raycast(groundRay, out groundHit, float.MaxValue, GroundLayers) || (groundHit.distance > InAirGroundDistance);

            Ray blockRay = new Ray(CarController.COM.position, transform.forward);
            RaycastHit blockHit;

            IsBlocked = Physics.Raycast(blockRay, out blockHit, BlockDistance, BlockLayers);

            lastPosition = position;
            position = transform.position;

            // Moving more than 0.001 units between frames (squared threshold 1e-6) counts as
            // movement and resets the idle clock.
            if ((lastPosition - position).sqrMagnitude > 1e-6f) {
                lastMoveTime = Time.time;
            }

            // Despawn guards itself with Despawned, so calling it on every frame after the limit
            // ends the game only once.
            if (Time.time - lastMoveTime > IdleDespawnTime) {
                Despawn();
            }
        }

        protected override void Control() {
            base.Control();

            // During the intro the car is held on the foot brake with centred steering.
            if (StateManager.Instance.State == State.LevelIntro) {
                CarController.reversing = false;
                GasInput = 0f;
                BrakeInput = 1f;
                HandbrakeInput = 0f;
                SteeringInput = 0f;
                return;
            } else if (Despawned || Exploding || StateManager.Instance.State != State.Level) {
                CarController.reversing = false;
                GasInput = 0f;
                BrakeInput = 0f;
                HandbrakeInput = 0f;
                SteeringInput = 0f;
                return;
            } else {
                if (Controllable) {
                    controls.Control();
                }
            }

            if (Balance) {
                RaycastHit hit;
                Vector3 normal = Vector3.up;

                // Takes the ground normal from up to 2 units below; with no ground there it uses
                // world up, so the car also rights itself in the air.
                if (Physics.Raycast(transform.position, Vector3.down, out hit, 2f, GroundLayers)) {
                    normal = hit.normal;
                }

                Vector3 localNormal = transform.InverseTransformDirection(normal);

                // These are the car-space angles of the normal: a localNormal.z of 0.5 gives a
                // pitch of 30 degrees, and angles under MinBalanceOffset count as level.
                float pitch = Mathf.Asin(localNormal.z) * Mathf.Rad2Deg;

                if (Mathf.Abs(pitch) < MinBalanceOffset) {
                    pitch = 0f;
                }

                float roll = -Mathf.Asin(localNormal.x) * Mathf.Rad2Deg;

                if (Mathf.Abs(roll) < MinBalanceOffset) {
                    roll = 0f;
                }

                float pitchTorque = pitch * MaxBalanceTorquePerDegree;

                // Asin yields NaN for inputs just outside -1..1, which rounding can produce; a NaN
                // torque is zeroed so it never reaches the rigidbody.
                if (float.IsNaN(pitchTorque)) {
                    pitchTorque = 0f;
                }

                float rollTorque = roll * MaxBalanceTorquePerDegree;

                if (float.IsNaN(rollTorque)) {
                    rollTorque = 0f;
                }

                // VelocityChange ignores mass: at 30 degrees with MaxBalanceTorquePerDegree 0.01,
                // the local x angular velocity changes by 0.3 on each call.
                Rigidbody.AddRelativeTorque(pitchTorque, 0f, rollTorque, ForceMode.VelocityChange);
            }
        }

        /// <summary>
        /// The base despawn runs on every call, but the game-over message appears only on the first
        /// call and only from the game screen.
        /// </summary>
        public override void Despawn() {
            base.Despawn();

            if (!Despawned) {
                Despawned = true;

                if (GameMenu.Instance.CurrentScreen is GameScreen) {
                    GameMenu.Instance.GameOver("Coward");
                }
            }
        }

        /// <summary>
        /// Moves the car without snapping attachment joints: it sets break limits to infinity,
        /// moves within a physics step, and restores the limits one step later. It does nothing
        /// once the car is exploding or exploded.
        /// </summary>
        public IEnumerator Teleport(Vector3 position, Quaternion rotation) {
            if (Exploding || Exploded) {
                yield break;
            }

            List<Attachment> attachments = new List<Attachment>();

            foreach (var pair in Attachments) {
                attachments.Add(pair.Value);
            }

            // The saved limits share indices with the list; entries skipped here for a missing
            // joint are skipped again on restore.
            float[] breakForces = new float[attachments.Count];
            float[] breakTorques = new float[attachments.Count];

            for (int i = 0; i < attachments.Count; i++) {
                if (!attachments[i] || !attachments[i].Joint) {
                    continue;
                }

                breakForces[i] = attachments[i].Joint.breakForce;
                breakTorques[i] = attachments[i].Joint.breakTorque;
                attachments[i].Joint.breakForce = float.PositiveInfinity;
                attachments[i].Joint.breakTorque = float.PositiveInfinity;
            }

            // The first wait puts MovePosition and MoveRotation inside the physics step, and the
            // second lets the joints settle at the new place before their limits return.
            yield return new WaitForFixedUpdate();

            Rigidbody.MovePosition(position);
            Rigidbody.MoveRotation(rotation);

            yield return new WaitForFixedUpdate();

            for (int i = 0; i < attachments.Count; i++) {
                if (!attachments[i] || !attachments[i].Joint) {
                    continue;
                }

                attachments[i].Joint.breakForce = breakForces[i];
                attachments[i].Joint.breakTorque = breakTorques[i];
            }
        }

        /// <summary>
        /// Keeps attachments on for time seconds, as for the launch at level start, by lifting
        /// their break limits and then restoring the saved values.
        /// </summary>
        public IEnumerator MakeAttachmentsUnbreakable(float time) {
            List<Attachment> attachments = new List<Attachment>();

            foreach (var pair in Attachments) {
                attachments.Add(pair.Value);
            }

            float[] attachmentBreakForce = new float[attachments.Count];
            float[] attachmentBreakTorque = new float[attachments.Count];

            for (int i = 0; i < attachments.Count; i++) {
                attachmentBreakForce[i] = attachments[i].Joint.breakForce;
                attachmentBreakTorque[i] = attachments[i].Joint.breakTorque;
                attachments[i].Joint.breakForce = float.PositiveInfinity;
                attachments[i].Joint.breakTorque = float.PositiveInfinity;
            }

            yield return new WaitForSeconds(time);

            for (int i = 0; i < attachments.Count; i++) {
                // Attachments destroyed in the meantime are skipped.
                if (!attachments[i]) {
                    continue;
                }

                attachments[i].Joint.breakForce = attachmentBreakForce[i];
                attachments[i].Joint.breakTorque = attachmentBreakTorque[i];
            }
        }

        public void Respawn() {
            if (Exploding || Exploded) {
                return;
            }

            // Anti-spam
            if (Time.time - lastRespawnTime < 5f) {
                return;
            }

            // The time is stamped only when a respawn goes ahead, so refused attempts do not
            // extend the 5 second window.
            lastRespawnTime = Time.time;

            if (TrafficController.Instance) {
                Vector3 pos, dir;
                // Finds the nearest traffic spline point within 30 units; without one, the car is
                // lifted in place instead.
                TrafficSpline spline = TrafficController.Instance.NearestSpline(transform.position, 30f, out pos, out dir);

                if (spline) {
                    // Drops the car 3 units above the target, facing its current heading, with
                    // pitch and roll removed by keeping only the yaw angle.
                    StartCoroutine(Teleport(pos + Vector3.up * 3f, Quaternion.AngleAxis(transform.eulerAngles.y, Vector3.up)));
                    return;
                }
            }

            StartCoroutine(Teleport(transform.position + Vector3.up * 3f, Quaternion.AngleAxis(transform.eulerAngles.y, Vector3.up)));
        }

        protected override void OnCollisionEnter(Collision collision) {
            base.OnCollisionEnter(collision);
        }

        private void OnDestroy() {
            // Clears the static only while it still points here, so a newer car that registered in
            // its own Awake keeps it.
            if (Instance == this) {
                Instance = null;
            }
        }
    }
}
