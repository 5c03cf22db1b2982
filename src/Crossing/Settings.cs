/*
 * Loads the player's settings from PlayerPrefs once in Awake and exposes them through the static
 * Values, which Save writes back. A fresh SettingsValues supplies defaults based on the platform.
 * When a saved entry exists under Key, it replaces those defaults and its ShadowQuality is applied
 * as the Unity quality level.
 */
using UnityEngine;
using FullInspector;

namespace Crossing
{
    public class Settings : BaseBehavior
    {
        public static SettingsValues Values;
        public static Settings Instance;

        /// <summary>
        /// PlayerPrefs key for the serialized settings; changing it leaves earlier saves unread, so
        /// the defaults load instead.
        /// </summary>
        public string Key = "crashworld-1.2";

        protected override void Awake()
        {
            base.Awake();

            // Defaults are built first, so Values holds them whenever nothing is saved.
            Values = new SettingsValues();

			if (PlayerPrefs.HasKey(Key))
            {
                string serialized = PlayerPrefs.GetString(Key);
				Values = (SettingsValues)SerializationHelpers.DeserializeFromContent<FullSerializerSerializer>(typeof(SettingsValues), serialized);
                // Only a loaded value is applied here; the default ShadowQuality already equals
                // the current level.
                QualitySettings.SetQualityLevel(Values.ShadowQuality, true);
            }
            Instance = this;
        }

        /// <summary>
        /// Reads Instance.Key, so some Settings Awake must have run before Save is called.
        /// </summary>
        public static void Save()
        {
            string serialized = SerializationHelpers.SerializeToContent<FullSerializerSerializer>(typeof(SettingsValues), Values);
            PlayerPrefs.SetString(Instance.Key, serialized);
            PlayerPrefs.Save();
        } 

        public class SettingsValues
        {
            public InputType InputType;
            public bool SimpleControls;
            public bool Everyplay;
            public bool Antialiasing;
            public bool AmbientOcclusion;
            public bool DepthOfField;
            public bool Tonemapping;
            public bool MotionBlur;
            public int ShadowQuality;

            public SettingsValues()
            {
                // Mobile platforms default to gyro input with simple controls; every other
                // platform gets key input.
                InputType = Application.isMobilePlatform ? InputType.Gyro : InputType.Keys;
                SimpleControls = Application.isMobilePlatform;
                Everyplay = true;
                Antialiasing = true;
                // Ambient occlusion, depth of field, tonemapping and motion blur default on only
                // for players that are neither mobile nor WebGL.
                AmbientOcclusion = !Application.isMobilePlatform && Application.platform != RuntimePlatform.WebGLPlayer;
                DepthOfField = !Application.isMobilePlatform && Application.platform != RuntimePlatform.WebGLPlayer;
                Tonemapping = !Application.isMobilePlatform && Application.platform != RuntimePlatform.WebGLPlayer;
                MotionBlur = !Application.isMobilePlatform && Application.platform != RuntimePlatform.WebGLPlayer;
                ShadowQuality = QualitySettings.GetQualityLevel();
            }
        }
    }
}
