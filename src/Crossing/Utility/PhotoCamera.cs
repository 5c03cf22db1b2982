/*
 * Drives a disabled camera that chooses score events to frame and takes stills of them. LookAt
 * checks range and line of sight to an event, aims ahead of moving targets, and sets a target
 * rotation and field of view that Update eases toward. CaptureScreenshot renders the camera once
 * by hand, waits for the end of the frame and reads its target texture into a Texture2D. The
 * capturing flag makes LookAt refuse new targets while a capture is running.
 */
using Crossing.Levels;
using UnityEngine;
using System.Collections;

namespace Crossing.Utility
{
    public class PhotoCamera : MonoBehaviour
    {
        public float MinDistance = 10;
        public float MaxDistance = 150f;
        public LayerMask BlockLayers;
        public bool Rotates = true;
        public bool Zooms = true;
        public float Priority;

        Camera camera;
        bool capturing = false;

        float desiredFov;
        Quaternion desiredRotation;
        ScoreEvent currentEvent;

        void Awake()
        {
            camera = GetComponent<Camera>();
            // Disabled so that it renders only when CaptureScreenshot calls Render.
            camera.enabled = false;
        }

        void Start()
        {
            // Targets start at the pose set in the scene, so Update holds that pose until LookAt
            // changes them.
            desiredRotation = transform.rotation;
            desiredFov = camera.fieldOfView;
        }

        void Update()
        {
            // Closes 80% of the remaining gap each frame, so the camera settles within a few
            // frames.
            transform.rotation = Quaternion.Slerp(transform.rotation, desiredRotation, 0.8f);
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, desiredFov, 0.8f);
        }

        public IEnumerator CaptureScreenshot(ScoreEvent scoreEvent)
        {
            capturing = true;

            if (!camera)
            {
                yield break;
            }

            currentEvent = scoreEvent;
            
            camera.Render();
            yield return new WaitForEndOfFrame();

            if (!camera)
            {
                yield break;
            }

            RenderTexture oldRenderTexture = RenderTexture.active;
            // ReadPixels reads from the active render texture, so it is switched to the camera's
            // target here and restored afterwards; targetTexture must be set.
            RenderTexture.active = camera.targetTexture;

            Texture2D screenshot = new Texture2D(camera.targetTexture.width, camera.targetTexture.height, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
            screenshot.Apply();
            Debug.Log("Screenshot", this);
            // Nothing keeps the capture, so its texture is released at once.
            Destroy(screenshot);

            RenderTexture.active = oldRenderTexture;

            capturing = false;
        }
        
        public virtual bool LookAt(ScoreEvent scoreEvent)
        {
            if (capturing)
            {
                return false;
            }

            Vector3 position = scoreEvent.Position;
            if (scoreEvent.Velocity != null)
            {
                // Aims ahead of a moving target by 0.2 of its velocity: moving at (10,0,0) shifts
                // the aim point 2 units along x.
                position += scoreEvent.Velocity.Value * 0.2f;
            }

            Vector3 target = position - transform.position;
            float distance = target.magnitude;
            Vector3 direction = target.normalized;
            // Events closer than MinDistance or farther than MaxDistance are refused without
            // changing the pose.
            if (distance < MinDistance || distance > MaxDistance)
            {
                return false;
            }
            
            Ray ray = new Ray(transform.position, direction);
            // Any collider on BlockLayers between the camera and the target rejects the shot.
            bool hit = Physics.Raycast(ray, distance, BlockLayers);
            if (hit)
            {
                return false;
            }

            if (Rotates)
            {
                desiredRotation = Quaternion.LookRotation(direction, Vector3.up);
            }
            if (Zooms)
            {
                // The field of view frames a random half-size of 3 to 6 units at this distance: a
                // half-size of 5 at distance 50 gives 2 × atan(0.1) ≈ 11.4 degrees.
                desiredFov = 2f * Mathf.Atan2(Random.Range(3f, 6f), distance) * Mathf.Rad2Deg;
            }

            return true;
        }

        void OnDestroy()
        {
        }
    }
}
