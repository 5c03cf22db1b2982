/*
 * Logs the frame number and GameObject name just before and after each render of its camera. It
 * removes itself in Awake when its GameObject has no Camera.
 */
using FullInspector;
using UnityEngine;

namespace Crossing.Utility
{
    public class CameraDebug : BaseBehavior
    {
        Camera camera;

        protected override void Awake()
        {
            base.Awake();
            camera = GetComponent<Camera>();
            if (!camera)
            {
                Destroy(this);
            }
        }

        void OnPreRender()
        {
            Debug.Log(Time.frameCount + ": " + gameObject.name + "+PreRender");
        }

        void OnPostRender()
        {
            Debug.Log(Time.frameCount + ": " + gameObject.name + "+PostRender");
        }
    }
}
