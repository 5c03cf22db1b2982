/*
 * Blinks its mesh material between clear and Color, keyed to time since the level loaded.
 */
using UnityEngine;

namespace Crossing.Levels.Props
{
    public class BlinkingLight : MonoBehaviour
    {
        public float Interval;
        public Color Color;

        private MeshRenderer meshRenderer;
        private Material material;

        private void Start()
        {
            meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer)
            {
                // Reading material gives this renderer its own material instance, so other objects
                // sharing the asset don't blink.
                material = meshRenderer.material;
            }
        }

        private void Update()
        {
            if (material)
            {
                // Time is folded into a period of twice Interval: the first half is clear and the
                // second half lit. Example: Interval 0.5 at 1.7 seconds gives t 0.7, so the light
                // shows Color.
                float t = Time.timeSinceLevelLoad % (Interval * 2.0f);
                if (t < Interval)
                {
                    material.color = Color.clear;
                }
                else
                {
                    material.color = Color;
                }
            }
        }
    }
}
