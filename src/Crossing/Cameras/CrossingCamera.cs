/*
 * Drives the scene camera as a singleton. Each LateUpdate it takes a desired pose either from the
 * current intro waypoint, while the intro screen is showing, or from the active CameraPosition,
 * then eases toward it with frame-rate-independent smoothing. Positions can be chosen by cycling,
 * by name or by group, and each change pushes the previous position onto a history that Back pops.
 * It also applies graphics settings to optional image effects and drags its child rigidbodies to
 * the camera in FixedUpdate. Instance is set in Awake, so registering components depend on this
 * object having woken first.
 */
using Crossing.Interface;
using Crossing.Levels.Traffic;
using Crossing.Utility;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UnityStandardAssets.CinematicEffects;

namespace Crossing.Cameras
{
    // Controls all camera behaviours and positions
    public class CrossingCamera : MonoBehaviour
    {
        public List<CameraPosition> Positions = new List<CameraPosition>();

        [Header("Setup")]
        public CameraPosition Position;
        public CameraIntro Intro;

        public Camera UICamera;

        [HideInInspector]
        public Camera Camera;

        public float DefaultLookInterpolation;
        public float DefaultMoveInterpolation;
        public float DefaultFovInterpolation;

        public Vector3 DesiredPosition;
        public Quaternion DesiredRotation;
        public float DesiredFov;

        public static CrossingCamera Instance;

        //Image Effects
        private AntiAliasing antialiasing;
        private AmbientOcclusion ambientOcclusion;
        private DepthOfField depthOfField;
        private MotionBlur motionBlur;

        public LayerMask GroundMask;

        private List<Rigidbody> zoneRigidbodies = new List<Rigidbody>();

        void Awake()
        {
            Instance = this;
            Camera = GetComponent<Camera>();
            // GetComponentsInChildren also includes a Rigidbody on this object itself.
            GetComponentsInChildren(zoneRigidbodies);

            antialiasing = GetComponent<AntiAliasing>();
            ambientOcclusion = GetComponent<AmbientOcclusion>();
            depthOfField = GetComponent<DepthOfField>();
            motionBlur = GetComponent<MotionBlur>();

            if (Application.isMobilePlatform) { Camera.hdr = false; }
            if (Application.platform == RuntimePlatform.WebGLPlayer) { Camera.hdr = false; }
        }

        void Start()
        {
            ReinitializeResolution();
            ReinitializeImageEffects();
        }

        public void ReinitializeResolution()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Android is forced to 1280x720 while keeping the current fullscreen state.
                Screen.SetResolution(1280, 720, Screen.fullScreen);
            }
        }

        public void ReinitializeImageEffects()
        {
            // Every effect component is optional, so each one is null-checked before the saved
            // setting is applied.
            if (antialiasing) { antialiasing.enabled = Settings.Values.Antialiasing; }
            if (ambientOcclusion)
            {
                ambientOcclusion.enabled = Settings.Values.AmbientOcclusion;
                ambientOcclusion.settings.sampleCount = AmbientOcclusion.SampleCount.Medium;
            }
            if (depthOfField) { depthOfField.enabled = Settings.Values.DepthOfField; }
            if (motionBlur) { motionBlur.enabled = Settings.Values.MotionBlur; }
        }

        private IEnumerator TeleportToDesired()
        {
            // The snap runs at the end of the frame, after LateUpdate's easing, so the next frame
            // starts exactly at the desired pose.
            yield return new WaitForEndOfFrame();

            transform.position = DesiredPosition;
            transform.rotation = DesiredRotation;
        }

        void Update()
        {
            if (UICamera) { if (Input.GetKeyDown(KeyCode.Q)) { UICamera.enabled = !UICamera.enabled; } }
            // This uses scaled time, so it stalls when the time scale is 0, unlike the unscaled
            // easing in LateUpdate.
            if (Position) { Camera.fieldOfView = Mathf.Lerp(Camera.fieldOfView, Position.DesiredFov, 2 * Time.deltaTime); }
        }

        void FixedUpdate()
        {
            // MovePosition moves the bodies through the physics step rather than by setting their
            // transforms.
            foreach(Rigidbody rb in zoneRigidbodies) { rb.MovePosition(transform.position); }
        }

        void LateUpdate()
        {
            float moveInterpolation = Position ? Position.MoveInterpolation : DefaultMoveInterpolation;
            float lookInterpolation = Position ? Position.LookInterpolation : DefaultLookInterpolation;
            float fovInterpolation = DefaultFovInterpolation;

            if (Intro && Intro.CurrentWaypoint && GameMenu.Instance.CurrentScreen is IntroScreen)
            {
                moveInterpolation = Intro.MoveInterpolation;
                lookInterpolation = Intro.LookInterpolation;

                UpdateIntroDesired();
            }
            else
            {
                UpdateGameDesired();
            }

            // The factor 1 - k^dt leaves a fraction k of the remaining gap after one second,
            // whatever the frame rate. For example, k = 0.05 at 60 fps moves about 4.9% per frame.
            // k = 0 snaps and k = 1 never moves. Unscaled time keeps easing while the game is
            // paused or slowed.
            transform.position = Vector3.Lerp(transform.position, DesiredPosition, 1 - Mathf.Pow(moveInterpolation, Time.unscaledDeltaTime));
            transform.rotation = Quaternion.Slerp(transform.rotation, DesiredRotation, 1 - Mathf.Pow(lookInterpolation, Time.unscaledDeltaTime));
            Camera.fieldOfView = Mathf.Lerp(Camera.fieldOfView, DesiredFov, 1 - Mathf.Pow(fovInterpolation, Time.unscaledDeltaTime));

            if (depthOfField)
            {
                // The focus is cleared every frame. Without a player car, a fixed plane at 50 is
                // used.
                depthOfField.focus.transform = null;
                if (PlayerCar.Instance)
                {
                    depthOfField.focus.transform = PlayerCar.Instance.transform;
                }
                else
                {
                    depthOfField.focus.focusPlane = 50f;
                }
            }
        }

        private void UpdateIntroDesired()
        {
            if (Intro && Intro.CurrentWaypoint)
            {
                DesiredPosition = Intro.CurrentWaypoint.transform.position;
                DesiredRotation = Intro.CurrentWaypoint.transform.rotation;
                DesiredFov = Intro.DefaultFov;
            }
            else
            {
                // Reachable through TeleportToIntro when no waypoint exists. LateUpdate only calls
                // this method when a waypoint is set.
                FinishIntro();
            }
        }

        private void UpdateGameDesired()
        {
            if (Position)
            {
                Position.UpdateDesired();
                DesiredPosition = Position.DesiredPosition;
                DesiredRotation = Position.DesiredRotation;
                DesiredFov = Position.DesiredFov;
            }
        }

        public void TeleportToGame()
        {
            UpdateGameDesired();
            StartCoroutine(TeleportToDesired());
        }

        public void TeleportToIntro()
        {
            UpdateIntroDesired();
            StartCoroutine(TeleportToDesired());
        }

        public void FinishIntro()
        {
            // Once the screen has changed, further calls do nothing.
            if (GameMenu.Instance.CurrentScreen is IntroScreen)
            {
                GameMenu.Instance.ChangeScreen<GameScreen>(true);
            }
        }

        private List<CameraPosition> history = new List<CameraPosition>();

        public void ChangePosition()
        {
            // A Position missing from the list gives -1, so cycling starts at 0. An empty list
            // makes the modulo divide by zero.
            int futureIndex = Positions.IndexOf(Position);

            futureIndex = (futureIndex + 1) % Positions.Count;
            ChangePosition(Positions[futureIndex]);

            // Fixed positions snap immediately instead of sliding.
            if (Position.FixedPosition) { TeleportToGame(); }
        }

        public void ChangePosition(string name)
        {
            // Matching is case-insensitive and the first match wins. Unknown names are ignored.
            CameraPosition pos = Positions.Find(p => p.Name.Equals(name, System.StringComparison.InvariantCultureIgnoreCase));

            if (!pos) { return; }
            ChangePosition(pos);
        }

        public void ChangePosition(CameraPosition.CameraPositionGroup group, bool random = false, int index = -1)
        {
            List<CameraPosition> groupPositions = Positions.FindAll(p => p.Group == group);

            if (groupPositions.Count > 0)
            {
                int nextIndex = index;
                if (index < 0)
                {
                    // Example: in a group of 3, the current position at group index 2 moves to 0.
                    // A current position outside the group gives -1 and moves to 0. An explicit
                    // index is used as given, and random overrides both.
                    int prevIndex = Mathf.Max(groupPositions.IndexOf(Position), -1);
                    nextIndex = (prevIndex + 1) % groupPositions.Count;
                }

                CameraPosition pos = groupPositions[(random) ? Random.Range(0, groupPositions.Count) : nextIndex];
                ChangePosition(pos);
            }
        }

        public void ChangePosition(CameraPosition position)
        {
            // Back also pushes through here, so repeated Back calls alternate between the last two
            // positions.
            if (Position) { history.Add(Position); }

            Position = position;
            // Position is assigned before OnActivate, so an activation can itself switch to
            // another position.
            Position.OnActivate();
        }

        public void Back()
        {
            if (history.Count > 0)
            {
                CameraPosition pos = history[history.Count - 1];
                history.RemoveAt(history.Count - 1);
                ChangePosition(pos);
            }
        }
    }
}
