/*
 * End-of-level screen that shows one tilted photo card per scored event and lets the player flip
 * through them, retry, or return to the main menu. StateEnter copies the score events, plays back
 * the last Everyplay recording when that setting is on and recording is supported, and builds the
 * photos, each initialized by a coroutine. StateUpdate blocks all buttons and input while any
 * photo reports saving or loading. Left and Right reorder the photo stack by moving one sibling
 * and share a 0.2-second throttle. StateExit destroys the photos and clears the PhotoAlbum.
 */
using FullInspector;
using cydarel.Interface;
using SA.Analytics.Google;

using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface
{
    using System;
    using System.Collections.Generic;

    using Crossing.Levels;
    using Crossing.Services;
    using Crossing.Utility;

    public class ShareScreen : MenuScreen
    {
        [InspectorCategory("Hierarchy")]
        public Button MenuButton;

        [InspectorCategory("Hierarchy")]
        public Button RetryButton;

        [InspectorCategory("Hierarchy")]
        public Transform PhotoParent;

        [InspectorCategory("Hierarchy")]
        public GameObject PhotoPrefab;

        [InspectorCategory("Hierarchy")]
        public GameObject ReplayPhotoPrefab;

        [InspectorCategory("Hierarchy")]
        public Button PhotoLeftButton;

        [InspectorCategory("Hierarchy")]
        public Button PhotoRightButton;

        private List<ScoreEvent> scoreEvents = new List<ScoreEvent>();

        /// <summary>
        /// One entry for each photo instantiated; StateUpdate polls them for busy state and
        /// StateExit destroys their objects.
        /// </summary>
        private List<ScorePhoto> scorePhotos = new List<ScorePhoto>();

        /// <summary>
        /// Holds the Time.time of the last accepted Left or Right shift, which both methods use as
        /// one shared throttle.
        /// </summary>
        private float lastChange = 0f;

        private bool saving = false;

        private bool loading = false;
        
        public override void Initialize(Menu menu)
        {
            base.Initialize(menu);

            if (MenuButton)
            {
                MenuButton.onClick.AddListener(
                    () =>
                    {
                        Back();
                    });
            }

            if (RetryButton)
            {
                RetryButton.onClick.AddListener(
                    () =>
                    {
                        Next();
                    });
            }

            if (PhotoLeftButton)
            {
                PhotoLeftButton.onClick.AddListener(
                    () =>
                    {
                        Left();
                    });
            }

            if (PhotoRightButton)
            {
                PhotoRightButton.onClick.AddListener(
                    () =>
                    {
                        Right();
                    });
            }
        }

        public override void StateEnter()
        {
            base.StateEnter();

            SA.Analytics.Google.Manager.Client.SendScreenHit("share");

            this.scoreEvents.Clear();

            this.scoreEvents.AddRange(LevelScore.Instance.Events);

            if (Settings.Values.Everyplay && Everyplay.IsRecordingSupported())
            {
                Everyplay.PlayLastRecording();
            }

            // The arrows start hidden, and InitializePhotos turns them on only once a photo is
            // created, so a run with no photo events leaves them hidden.
            if (PhotoLeftButton)
            {
                PhotoLeftButton.gameObject.SetActive(false);
            }

            if (PhotoRightButton)
            {
                PhotoRightButton.gameObject.SetActive(false);
            }

            if (PhotoPrefab)
            {
                this.InitializePhotos();
            }

            PhotoAlbum.Instance.Clear();
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            // Busy state is recomputed each frame from the photos rather than kept as a flag, so
            // it clears as soon as no photo is saving or loading.
            this.saving = this.scorePhotos.Exists(sp => sp.Saving);

            this.loading = this.scorePhotos.Exists(sp => sp.Loading);

            // By default GetComponentsInChildren returns only active children, so buttons hidden
            // above are not toggled here.
            var selectables = GetComponentsInChildren<Selectable>();

            foreach (var selectable in selectables)
            {
                selectable.interactable = !this.saving && !this.loading;
            }

            // Input is ignored during transitions and while photos are busy. The else-if chain
            // handles at most one action per frame, in the order Forward, Back, Left, Right.
            if (!this.InTransition && !this.saving && !this.loading)
            {
                if (InputWrapper.Instance.Forward)
                {
                    this.Next();
                }
                else if (InputWrapper.Instance.Back)
                {
                    this.Back();
                }
                else if (InputWrapper.Instance.Left)
                {
                    this.Left();
                }
                else if (InputWrapper.Instance.Right)
                {
                    this.Right();
                }
            }
        }

        public override void StateExit()
        {
            base.StateExit();

            if (Application.isEditor)
            {
                PhotoAlbum.Instance.DumpScreenshots();
            }

            // The list itself is not cleared here; InitializePhotos clears it on the next entry.
            foreach (var scorePhoto in this.scorePhotos)
            {
                Destroy(scorePhoto.gameObject);
            }
            PhotoAlbum.Instance.Clear();
        }

        private void InitializePhotos()
        {
            scorePhotos.Clear();

            foreach (var scoreEvent in LevelScore.Instance.Events)
            {
                // Events without animation data produce no photo.
                if (string.IsNullOrEmpty(scoreEvent.RawAnimation))
                {
                    continue;
                }

                var photo = Instantiate(PhotoPrefab);
                photo.transform.SetParent(PhotoParent, false);
                // Each new photo is moved to index 0. The first event's photo therefore ends up
                // last among the siblings, which Unity UI draws on top.
                photo.transform.SetAsFirstSibling();

                // Each card gets a random tilt between -10 and 10 degrees around the view axis.
                photo.transform.localRotation =
                    Quaternion.AngleAxis(UnityEngine.Random.Range(-10f, 10f), Vector3.forward);

                if (PhotoLeftButton)
                {
                    PhotoLeftButton.gameObject.SetActive(true);
                }

                if (PhotoRightButton)
                {
                    PhotoRightButton.gameObject.SetActive(true);
                }

                var scorePhoto = photo.GetComponent<ScorePhoto>();

                scorePhotos.Add(scorePhoto);

                // ScorePhoto.Initialize is a coroutine, so it runs on this screen's MonoBehaviour.
                StartCoroutine(scorePhoto.Initialize(scoreEvent));
            }
        }

        private void Next()
        {
            // Retry loads the current level's scene again and opens IntroScreen.
            GameMenu.Instance.Loading<IntroScreen>(LevelParent.Instance.LoadedLevel.Info.Instance.SceneName);
        }

        private void Back()
        {
            // Going back loads MainScreen with an empty scene name and shows the social panel
            // again.
            GameMenu.Instance.Loading<MainScreen>(string.Empty);

            Social.SocialMenu.Instance.Show();
        }

        private void Left()
        {
            // A press within 0.2 s of the last accepted one is ignored: after an accepted press at
            // 3.00, a press at 3.10 does nothing. Because lastChange starts at 0, presses in the
            // first 0.2 s of play are also ignored.
            if (Time.time-this.lastChange < 0.2f)
            {
                return;
            }

            this.lastChange = Time.time;

            // The top (last) child moves to the bottom, so the previous card comes up. childCount
            // counts every child of PhotoParent, not just the photos.
            if (PhotoParent.childCount > 1)
            {
                var lastChild = PhotoParent.GetChild(PhotoParent.childCount - 1);
                lastChild.SetAsFirstSibling();
            }
        }

        private void Right()
        {
            if (Time.time - this.lastChange < 0.2f)
            {
                return;
            }

            this.lastChange = Time.time;

            if (PhotoParent.childCount > 1)
            {
                // The bottom (first) child moves to the top, which is the reverse of Left.
                var lastChild = PhotoParent.GetChild(0);
                lastChild.SetAsLastSibling();
            }
        }
    }
}
