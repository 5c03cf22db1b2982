/*
 * Keeps a small pool of GIF recorders on the UI camera running during play, so a recent clip is
 * ready when a score event is worth saving. Update rebuilds the Recording and Saving flags from
 * the recorders' states and starts a recording whenever none is active in the Level state.
 * Entering Level from LevelIntro clears old clips first. SaveRecording stops the active recorder
 * after an optional real-time delay and saves its raw frames under a timestamped path stored on
 * the score event. OnRawSaved collects each finished path in Gifs.
 */
using Crossing.Cameras;
using Crossing.Levels;
using FullInspector;
using SA.GIF;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Crossing.Utility
{
    public class PhotoAlbum : BaseBehavior
    {
        public static PhotoAlbum Instance;

        [Header("Gif")]
        public bool Recording;
        public bool Saving;
        public List<string> Gifs = new List<string>();

        /// <summary>
        /// A pool larger than one lets a new recording start on an idle recorder while another
        /// recorder is still saving.
        /// </summary>
        Recorder[] recorderPool;
        public int RecorderPoolSize = 2;
        public float MaxTime = 3f;
        public int FPS = 15;
        public int Size = 512;
        public int Quality = 60;

        protected override void Awake()
        {
            base.Awake();

            Instance = this;

            int height = Size;
            // Width follows the UI camera's aspect: Size 512 at 16:9 gives 910 by 512.
            // CrossingCamera.Instance must already be set when this Awake runs.
            int width = Mathf.RoundToInt(Size * CrossingCamera.Instance.UICamera.aspect);
            
            recorderPool = new Recorder[RecorderPoolSize];
            for (int i = 0; i < RecorderPoolSize; i++)
            {
                Recorder recorder = new Recorder(CrossingCamera.Instance.UICamera);
                recorder.Setup(false, width, height, FPS, MaxTime, 0, Quality);
                // Every recorder reports finished saves to OnRawSaved, which appends to Gifs.
                recorder.OnRawSaved += OnRawSaved;
                recorderPool[i] = recorder;
            }
        }

        void Start()
        {
            StateManager.Instance.OnChange.AddListener(OnStateChanged);
        }

        void Update()
        {
            // Both flags are rebuilt from scratch each frame from the recorder states.
            Recording = false;
            Saving = false;

            foreach (Recorder r in recorderPool)
            {
                if (r.State == Recorder.RecorderState.Recording)
                {
                    Recording = true;
                }

                if (r.State == Recorder.RecorderState.SavingRaw)
                {
                    Saving = true;
                }
            }

            // Keeps a clip running through the whole Level state: once a recording stops, the next
            // frame starts another one if a recorder is idle.
            if (!Recording
                && StateManager.Instance.State == State.Level)
            {
                Record();
            }
        }

        public void Clear()
        {
            Gifs.Clear();

            foreach (Recorder r in recorderPool)
            {
                r.Stop();
                r.FlushMemory();
            }
        }

        public void Record()
        {
            // Recording is the flag Update set this frame, so only one recorder records at a time.
            if (Recording)
            {
                return;
            }

            Recorder recorder = null;
            // The loop keeps the last Idle recorder it finds; with none idle, no recording starts.
            foreach (Recorder r in recorderPool)
            {
                if (r.State == Recorder.RecorderState.Idle)
                {
                    recorder = r;
                }
            }
            if (recorder == null)
            {
                return;
            }

            recorder.Record();
        }

        public void StopRecording()
        {
            foreach (Recorder r in recorderPool)
            {
                r.Stop();
            }
        }

        public void SaveRecording(ScoreEvent scoreEvent, float delay = 0f)
        {
            StartCoroutine(SaveRecordingDelayed(scoreEvent, delay));
        }

        private IEnumerator SaveRecordingDelayed(ScoreEvent scoreEvent, float delay)
        {
            // The path comes from the current tick count and is stored on the event before the
            // delay, so RawAnimation is set even if no recorder is recording afterwards.
            string newPath = "gifs/" + System.DateTime.Now.Ticks;
            scoreEvent.RawAnimation = Application.persistentDataPath + "/" + newPath;

            // Real-time wait, so slow motion does not stretch the delay.
            yield return new WaitForSecondsRealtime(delay);

            Recorder recorder = null;
            foreach (Recorder r in recorderPool)
            {
                if (r.State == Recorder.RecorderState.Recording)
                {
                    recorder = r;
                }
            }
            if (recorder == null)
            {
                Debug.Log("Not Recording?");
                yield break;
            }

            // Stopping first ends the clip at this moment; Update then starts a new recording on
            // another idle recorder.
            recorder.Stop();
            recorder.SaveRaw(newPath);
        }

        /// <summary>
        /// Starts a fresh clip on a free recorder and saves it after the given duration, capped at
        /// MaxTime: a duration of 5 with MaxTime 3 records for 3 seconds.
        /// </summary>
        private IEnumerator DoCapture(ScoreEvent scoreEvent, float duration)
        {
            Recorder recorder = null;
            foreach (Recorder r in recorderPool)
            {
                // Every Saved recorder with a file path is flushed during the scan, and the last
                // flushed or Idle recorder found is the one used.
                if (r.State == Recorder.RecorderState.Saved
                    && !string.IsNullOrEmpty(r.SavedFilePath))
                {
                    r.FlushMemory();
                    recorder = r;
                }
                else if (r.State == Recorder.RecorderState.Idle)
                {
                    recorder = r;
                }
            }
            if (recorder == null)
            {
                yield break;
            }

            recorder.Record();

            yield return new WaitForSecondsRealtime(Mathf.Min(duration, MaxTime));

            recorder.Stop();

            string newPath = "gifs/" + System.DateTime.Now.Ticks;
            scoreEvent.RawAnimation = Application.persistentDataPath + "/" + newPath;
            recorder.SaveRaw(newPath);
        }

        private void OnStateChanged(State from, State to)
        {
            // Only the LevelIntro to Level transition resets the album, so each level starts with
            // an empty Gifs list.
            if (from == State.LevelIntro && to == State.Level)
            {
                Clear();
                Record();
            }
        }

        private void OnRawSaved(string rawFilePath)
        {
            Gifs.Add(rawFilePath);
        }

        public void DumpScreenshots()
        {

        }

        void OnDestroy()
        {
            // StateManager.Instance must still exist here for the listener to be removed.
            StateManager.Instance.OnChange.RemoveListener(OnStateChanged);
        }
    }
}
