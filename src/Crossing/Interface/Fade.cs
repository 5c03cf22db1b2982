/*
 * Drives a full-screen Image between opaque black and transparent to fade the scene out and in,
 * and exposes itself through a static Instance set in Awake. The tweened versions return a promise
 * that resolves when the tween completes, while the Instant versions set the color at once. When
 * StartFaded is set, the image is made black in Start, so a later FadeIn reveals the scene.
 */
namespace Crossing.Interface
{
    using FullInspector;

    using UnityEngine;
    using UnityEngine.UI;

    using cydarel.Promises;
    using cydarel.Tweening;

    public class Fade : BaseBehavior
    {
        public static Fade Instance;

        [InspectorCategory("Setup")]
        public bool StartFaded;

        [InspectorCategory("Setup")]
        public float FadeOutDuration;

        [InspectorCategory("Setup")]
        public float FadeInDuration;

        [InspectorCategory("Setup")]
        public GoEaseType FadeEase;

        Image fadeImage;

        protected override void Awake()
        {
            base.Awake();

            Instance = this;

            fadeImage = GetComponent<Image>();
        }

        void Start()
        {
            if (StartFaded) { FadeOutInstant(); }
        }

        public Promise FadeIn()
        {
            Deferred promise = new Deferred();

            // This rule is set on the tweening library globally: a new color tween on the image
            // takes the property away from any tween still running on it, so a fade started
            // mid-fade takes over.
            Go.duplicatePropertyRule = GoDuplicatePropertyRuleType.RemoveRunningProperty;

            GoTweenConfig tweenConfig = new GoTweenConfig();

            tweenConfig.colorProp("color", Color.clear, false);

            // Runs on unscaled time, so the fade still progresses while the game's time scale is
            // zero.
            tweenConfig.propertyUpdateType = GoUpdateType.TimeScaleIndependentUpdate;
            tweenConfig.easeType = FadeEase;

            GoTween tween = new GoTween(fadeImage, FadeInDuration, tweenConfig);
            tween.setOnCompleteHandler((t) =>
            {
                promise.Resolve();
            });

            Go.addTween(tween);

            return promise.Promise;
        }

        public void FadeInInstant()
        {
            fadeImage.color = Color.clear;
        }

        public Promise FadeOut()
        {
            Deferred promise = new Deferred();

            Go.duplicatePropertyRule = GoDuplicatePropertyRuleType.RemoveRunningProperty;

            GoTweenConfig tweenConfig = new GoTweenConfig();

            tweenConfig.colorProp("color", Color.black, false);

            tweenConfig.propertyUpdateType = GoUpdateType.TimeScaleIndependentUpdate;
            tweenConfig.easeType = FadeEase;

            GoTween tween = new GoTween(fadeImage, FadeOutDuration, tweenConfig);
            tween.setOnCompleteHandler((t) =>
            {
                promise.Resolve();
            });

            Go.addTween(tween);

            return promise.Promise;
        }

        public void FadeOutInstant()
        {
            fadeImage.color = Color.black;
        }
    }
}
