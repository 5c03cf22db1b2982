/*
 * Settings screen whose buttons change values in Settings.Values. Initialize finds each assigned
 * button's label and attaches a click handler that flips a flag or moves to the next option.
 * StateUpdate then rewrites every label each frame from those same values, so the click handlers
 * never touch the text themselves. The two methods share only the cached Text fields and
 * Settings.Values. Image-effect toggles also ask the camera to rebuild its effects, and the back
 * button saves the settings before leaving.
 */
using System;

using FullInspector;

using cydarel.Interface;

using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface
{
    /// <summary>
    /// Each Setup string is passed to string.Format with a single argument, the value's text, so it
    /// should refer to it as {0}; for example "AA: {0}" becomes "AA: ON".
    /// </summary>
    public class SettingsScreen : BaseMenuScreen
    {
        [InspectorCategory("Hierarchy")]
        public Button BackButton;

        [InspectorCategory("Setup")]
        public string InputTypeButtonFormat;

        [InspectorCategory("Setup")]
        public string EveryplayButtonFormat;

        [InspectorCategory("Setup")]
        public string AntialiasingButtonFormat;

        [InspectorCategory("Setup")]
        public string AmbientOcclusionButtonFormat;

        [InspectorCategory("Setup")]
        public string DepthOfFieldButtonFormat;

        [InspectorCategory("Setup")]
        public string TonemappingButtonFormat;

        [InspectorCategory("Setup")]
        public string MotionBlurButtonFormat;

        [InspectorCategory("Setup")]
        public string ShadowQualityFormat;

        [InspectorCategory("Hierarchy")]
        public Button InputTypeButton;

        /// <summary>
        /// Each cached label is filled in Initialize and stays null when its button is unassigned,
        /// which makes StateUpdate skip that label.
        /// </summary>
        private Text inputTypeButtonText;
        
        [InspectorCategory("Hierarchy")]
        public Button EveryplayButton;

        private Text everyplayButtonText;

        [InspectorCategory("Hierarchy")]
        public Button ShadowQualityButton;

        private Text shadowQualityText;

        [InspectorCategory("Hierarchy")]
        public Button AntialiasingButton;

        private Text antialiasingButtonText;

        [InspectorCategory("Hierarchy")]
        public Button AmbientOcclusionButton;

        private Text ambientOcclusionButtonText;

        [InspectorCategory("Hierarchy")]
        public Button DepthOfFieldButton;

        private Text depthOfFieldButtonText;
        
        [InspectorCategory("Hierarchy")]
        public Button TonemappingButton;

        private Text tonemappingButtonText;

        [InspectorCategory("Hierarchy")]
        public Button MotionBlurButton;

        private Text motionBlurButtonText;
        
        public override void Initialize(Menu menu)
        {
            base.Initialize(menu);

            // A UnityEngine.Object tests false when it is unassigned or destroyed, so every button
            // on this screen is optional.
            if (BackButton)
            {
                BackButton.onClick.AddListener(
                    () =>
                    {
                        // The toggles below only change values in memory; this handler saves them
                        // first and then goes back.
                        Settings.Save();
                        Menu.Back();
                    });
            }

            if (InputTypeButton)
            {
                // GetComponentInChildren returns the first Text on the button or its children;
                // StateUpdate writes that label's text.
                inputTypeButtonText = InputTypeButton.GetComponentInChildren<Text>();
                
                InputTypeButton.onClick.AddListener(
                    () =>
                    {
                        // The enum is treated as the values 0 to length-1 in order, so the cast
                        // back at the end is valid only while InputType keeps contiguous values
                        // from zero.
                        var inputType = (int) Settings.Values.InputType;

                        var length = System.Enum.GetNames(typeof (InputType)).Length;
                        
                        // The value steps forward and wraps: with three names, 2 becomes (2+1)%3 =
                        // 0.
                        inputType = (inputType + 1)%length;

                        // Mobile platforms skip value 0. With three names, wrapping from 2 lands
                        // on 0 and is pushed on to 1.
                        if (Application.isMobilePlatform && inputType == 0)
                        {
                            inputType = (inputType + 1)%length;
                        }

                        Settings.Values.InputType = (InputType) inputType;
                    });
            }

            if (EveryplayButton)
            {
                everyplayButtonText = EveryplayButton.GetComponentInChildren<Text>();

                EveryplayButton.onClick.AddListener(
                    () =>
                    {
                        // Only the stored flag flips; the label shows the new state on the next
                        // StateUpdate.
                        Settings.Values.Everyplay = !Settings.Values.Everyplay;
                    });
            }

            if (ShadowQualityButton)
            {
                shadowQualityText = ShadowQualityButton.GetComponentInChildren<Text>();

                ShadowQualityButton.onClick.AddListener(
                    () =>
                    {
                        // The value cycles through Unity's quality level indices. With six levels,
                        // 5 becomes 6, which is out of range and resets to 0.
                        Settings.Values.ShadowQuality++;

                        if (Settings.Values.ShadowQuality >= QualitySettings.names.Length)
                        {
                            Settings.Values.ShadowQuality = 0;
                        }

                        // SetQualityLevel switches the whole Unity quality level, so every setting
                        // tied to that level changes, not just shadows.
                        QualitySettings.SetQualityLevel(Settings.Values.ShadowQuality);
                    });
            }

            if (AntialiasingButton)
            {
                antialiasingButtonText = AntialiasingButton.GetComponentInChildren<Text>();

                AntialiasingButton.onClick.AddListener(
                    () =>
                    {
                        Settings.Values.Antialiasing = !Settings.Values.Antialiasing;
                        // The camera rebuild runs after the flag is flipped, so it sees the new
                        // value; the same order holds for each image-effect toggle below.
                        Cameras.CrossingCamera.Instance.ReinitializeImageEffects();
                    });
            }

            if (AmbientOcclusionButton)
            {
                ambientOcclusionButtonText = AmbientOcclusionButton.GetComponentInChildren<Text>();

                AmbientOcclusionButton.onClick.AddListener(
                    () =>
                    {
                        Settings.Values.AmbientOcclusion = !Settings.Values.AmbientOcclusion;
                        Cameras.CrossingCamera.Instance.ReinitializeImageEffects();
                    });
            }

            if (DepthOfFieldButton)
            {
                depthOfFieldButtonText = DepthOfFieldButton.GetComponentInChildren<Text>();

                DepthOfFieldButton.onClick.AddListener(
                    () =>
                    {
                        Settings.Values.DepthOfField = !Settings.Values.DepthOfField;
                        Cameras.CrossingCamera.Instance.ReinitializeImageEffects();
                    });
            }

            if (TonemappingButton)
            {
                tonemappingButtonText = TonemappingButton.GetComponentInChildren<Text>();

                TonemappingButton.onClick.AddListener(
                    () =>
                    {
                        Settings.Values.Tonemapping = !Settings.Values.Tonemapping;
                        Cameras.CrossingCamera.Instance.ReinitializeImageEffects();
                    });
            }

            if (MotionBlurButton)
            {
                motionBlurButtonText = MotionBlurButton.GetComponentInChildren<Text>();
                
                MotionBlurButton.onClick.AddListener(
                    () =>
                    {
                        Settings.Values.MotionBlur = !Settings.Values.MotionBlur;
                        Cameras.CrossingCamera.Instance.ReinitializeImageEffects();
                    });
            }
        }

        public override void StateEnter()
        {
            base.StateEnter();

            // A "settings" screen hit is sent to Google Analytics each time this screen is
            // entered.
            SA.Analytics.Google.Manager.Client.SendScreenHit("settings");
        }

        /// <summary>
        /// The labels are refreshed every frame, so they also pick up changes to Settings.Values
        /// made outside this screen.
        /// </summary>
        public override void StateUpdate()
        {
            base.StateUpdate();

            if (inputTypeButtonText)
            {
                // ToUpperInvariant keeps the enum name's casing independent of the device culture.
                inputTypeButtonText.text = string.Format(
                    InputTypeButtonFormat,
                    Settings.Values.InputType.ToString().ToUpperInvariant());
            }

            if (everyplayButtonText)
            {
                // Boolean settings are shown as the literal ON or OFF strings.
                everyplayButtonText.text = string.Format(
                    EveryplayButtonFormat,
                    Settings.Values.Everyplay ? "ON" : "OFF");
            }

            if (shadowQualityText)
            {
                // The label reads the level Unity is actually using, not
                // Settings.Values.ShadowQuality, so it matches QualitySettings even if the stored
                // index differs.
                var shadowQuality = QualitySettings.names[QualitySettings.GetQualityLevel()].ToUpperInvariant();

                shadowQualityText.text = string.Format(ShadowQualityFormat, shadowQuality);
            }

            if (antialiasingButtonText)
            {
                antialiasingButtonText.text = string.Format(
                    AntialiasingButtonFormat,
                    Settings.Values.Antialiasing ? "ON" : "OFF");
            }

            if (ambientOcclusionButtonText)
            {
                ambientOcclusionButtonText.text = string.Format(
                    AmbientOcclusionButtonFormat,
                    Settings.Values.AmbientOcclusion ? "ON" : "OFF");
            }

            if (depthOfFieldButtonText)
            {
                depthOfFieldButtonText.text = string.Format(
                    DepthOfFieldButtonFormat,
                    Settings.Values.DepthOfField ? "ON" : "OFF");
            }
            
            if (tonemappingButtonText)
            {
                tonemappingButtonText.text = string.Format(
                    TonemappingButtonFormat,
                    Settings.Values.Tonemapping ? "ON" : "OFF");
            }

            if (motionBlurButtonText)
            {
                motionBlurButtonText.text = string.Format(
                    MotionBlurButtonFormat,
                    Settings.Values.MotionBlur ? "ON" : "OFF");
            }
        }
    }
}
