// Stand-in for Unity's cinematic image effects: plain camera components that keep their settings and draw nothing.
using System;
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public class AntiAliasing : MonoBehaviour { }

    public class AmbientOcclusion : MonoBehaviour
    {
        public enum SampleCount { Lowest, Low, Medium, High, Variable }

        /// <summary>
        /// The real effect's settings hold more fields than this sample count.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public SampleCount sampleCount = SampleCount.Medium;
        }

        public Settings settings = new Settings();
    }

    public class DepthOfField : MonoBehaviour
    {
        [Serializable]
        public class FocusSettings
        {
            public Transform transform;
            public float focusPlane = 2f;
        }

        public FocusSettings focus = new FocusSettings();
    }

    public class MotionBlur : MonoBehaviour { }
}
