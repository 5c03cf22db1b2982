/*
 * Shows one recorded score moment as a looping animated photo. The Initialize coroutine sets the
 * caption and hooks the buttons to the public events. It reads fps, width and height from info.txt
 * in the recording folder, then loads the numbered .raw frames into textures and sprites, one per
 * rendered frame, before starting Animate. Update shows share buttons only on the last sibling on
 * mobile, and shows the save button there on desktop or WebGL until a save completes. Saving turns
 * the textures into GIF frames and hands them to a background worker whose callbacks report
 * progress and completion. OnDestroy frees the textures and sprites and deletes the recording
 * folder.
 */
using FullInspector;
using cydarel.Utilities;
using Crossing.Interface.Modal;
using Crossing.Levels;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

namespace Crossing.Interface
{
    public class ScorePhoto : MonoBehaviour
    {
        #region Public Properties

        public Image Photo;

        public Text Text;

        public ScoreEvent ScoreEvent;

        public Button Button;
        public Button TwitterButton;
        public Button FacebookButton;
        public Button ShareButton;

        /// <summary>
        /// Raised with this instance when the matching button is clicked; listeners are attached by
        /// the owner.
        /// </summary>
        public SafeEvent<ScorePhoto> OnClick = new SafeEvent<ScorePhoto>();
        public SafeEvent<ScorePhoto> OnTwitterClick = new SafeEvent<ScorePhoto>();
        public SafeEvent<ScorePhoto> OnFacebookClick = new SafeEvent<ScorePhoto>();
        public SafeEvent<ScorePhoto> OnShareClick = new SafeEvent<ScorePhoto>();

        public Button SaveButton;
        public Text SaveButtonText;
        /// <summary>
        /// Format string that receives the save progress as a percentage in {0}; a progress of 0.42
        /// gives 42.
        /// </summary>
        public string SavingTitle;

        [Header("Debug")]

        public bool Loading;

        /// <summary>
        /// Saved hides the save button for good; Saving makes Update write progress into the save
        /// button's label.
        /// </summary>
        public bool Saved;
        public bool Saving;

        #endregion

        #region Private Fields

        /// <summary>
        /// Read from info.txt; they set the texture size, the photo's aspect ratio and the
        /// per-frame delay.
        /// </summary>
        private int fps;
        private int width;
        private int height;

        /// <summary>
        /// Save progress from 0 to 1, written by the worker's progress callback.
        /// </summary>
        private float savingPercent;

        private LoadingScreen loading;

        #endregion

        #region Methods
        #region Unity
        #region Private Methods

        /// <summary>
        /// Must be run with StartCoroutine, or none of it executes. Each call adds another set of
        /// button listeners.
        /// </summary>
        public IEnumerator Initialize(ScoreEvent scoreEvent)
        {
            if (Text)
            {
                Text.text = scoreEvent.Text;
            }

            if (Button)
            {
                Button.onClick.AddListener(() =>
                {
                    OnClick.Invoke(this);
                });
            }
            if (TwitterButton)
            {
                TwitterButton.onClick.AddListener(() =>
                {
                    OnTwitterClick.Invoke(this);
                });
            }
            if (FacebookButton)
            {
                FacebookButton.onClick.AddListener(() =>
                {
                    OnFacebookClick.Invoke(this);
                });
            }
            if (ShareButton)
            {
                ShareButton.onClick.AddListener(() =>
                {
                });
            }
            if (SaveButton)
            {
                SaveButton.onClick.AddListener(() =>
                {
                    SaveButton.interactable = false;

                    Saving = true;

                    StartCoroutine(SaveToGIF());
                });
            }

            ScoreEvent = scoreEvent;

            // Without a Photo or a recording path, no frames load and Animate never starts.
            if (Photo && !string.IsNullOrEmpty(scoreEvent.RawAnimation))
            {
                Loading = true;
                // info.txt holds "fps;width;height"; for example, "15;320;240" gives 15 fps and
                // 320×240 frames.
                var infoFilePath = scoreEvent.RawAnimation + "/info.txt";
                try
                {
                    var text = File.ReadAllText(infoFilePath);
                    var info = text.Split(';');
                    fps = int.Parse(info[0]);
                    width = int.Parse(info[1]);
                    height = int.Parse(info[2]);
                }
                catch (System.Exception)
                {
                    // Any read or parse failure destroys the whole photo, and OnDestroy then tries
                    // to delete the folder.
                    Loading = false;
                    Destroy(gameObject);
                    yield break;
                }

                var photoImageFitter = Photo.GetComponent<AspectRatioFitter>();
                if (photoImageFitter)
                {
                    // Float division keeps the ratio exact; 320 and 240 give about 1.333.
                    photoImageFitter.aspectRatio = width / (float)height;
                }

                var files = new List<string>(Directory.GetFiles(scoreEvent.RawAnimation, "*.raw"));

                // Sorts frames by numeric file name, so "2.raw" comes before "10.raw". Names that
                // are not numbers become int.MaxValue and go last.
                files.Sort((a, b) =>
                {
                    var filenameA = Path.GetFileNameWithoutExtension(a);
                    var filenameB = Path.GetFileNameWithoutExtension(b);
                    int first;
                    if (!int.TryParse(filenameA, out first))
                    {
                        first = int.MaxValue;
                    }
                    int second;
                    if (!int.TryParse(filenameB, out second))
                    {
                        second = int.MaxValue;
                    }
                    return first.CompareTo(second);
                });
                textures.Clear();
                sprites.Clear();
                for (int i = 0; i < files.Count; i++)
                {
                    // Each file's byte count must equal width × height × 3 to fill an RGB24
                    // texture with no mipmaps.
                    var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
                    // HideAndDontSave textures are not cleaned up with the scene, so OnDestroy
                    // destroys them explicitly.
                    texture.hideFlags = HideFlags.HideAndDontSave;
                    texture.wrapMode = TextureWrapMode.Clamp;
                    texture.filterMode = FilterMode.Bilinear;
                    texture.anisoLevel = 0;

                    var file = files[i];

                    var bytes = File.ReadAllBytes(file);
                    texture.LoadRawTextureData(bytes);
                    texture.Apply();

                    textures.Add(texture);

                    var sprite = Sprite.Create(texture, new Rect(0, 0, width, height), Vector2.one * 0.5f);
                    sprites.Add(sprite);
                    // Loads one frame per rendered frame to spread the file reads and uploads out.
                    yield return new WaitForEndOfFrame();
                }

                // Set to white once every frame has loaded so the sprite shows untinted.
                Photo.color = Color.white;

                Loading = false;
                StartCoroutine(Animate());
            }
        }

        void Update()
        {
            // Only the last child under the parent shows action buttons; with three photos, only
            // the one at index 2.
            var last = transform.GetSiblingIndex() == transform.parent.childCount - 1;
            var mobile = Application.isMobilePlatform;
            var webGL = Application.platform == RuntimePlatform.WebGLPlayer;
            var desktop = Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.LinuxPlayer;
            if (TwitterButton)
            {
                TwitterButton.gameObject.SetActive(last && mobile);
            }
            if (FacebookButton)
            {
                FacebookButton.gameObject.SetActive(last && mobile);
            }
            if (ShareButton)
            {
                ShareButton.gameObject.SetActive(last && mobile);
            }
            if (SaveButton)
            {
                SaveButton.gameObject.SetActive(last && (webGL || desktop) && !Saved);
            }
            if (SaveButtonText && Saving)
            {
                // Progress is shown only while a save is running; for example, 0.5 is formatted
                // into SavingTitle as 50.
                SaveButtonText.text = string.Format(SavingTitle, savingPercent * 100);
            }
        }

        #endregion
        #region Coroutine

        /// <summary>
        /// Plays the frames in order, then restarts itself, so the loop runs until the object is
        /// destroyed. Realtime waits keep it playing while game time is paused.
        /// </summary>
        private IEnumerator Animate()
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                Photo.sprite = sprites[i];
                yield return new WaitForSecondsRealtime(1f / fps);
            }
            if (sprites.Count <= 0)
            {
                // With no frames, the short wait keeps the self-restarting loop from spinning
                // every frame.
                yield return new WaitForSecondsRealtime(0.1f);
            }
            StartCoroutine(Animate());
        }

        private IEnumerator SaveToGIF()
        {
            // Pixels are copied on the main thread, one texture per frame, before the worker
            // thread takes over.
            var frames = new List<SA.GIF.Frame>();
            foreach (var texture in textures)
            {
                var frame = new SA.GIF.Frame();
                frame.Width = width;
                frame.Height = height;
                frame.Data = texture.GetPixels32();
                frames.Add(frame);
                yield return new WaitForEndOfFrame();
            }

            var encoder = new SA.GIF.Encoder(0, 15);
            // The delay is in milliseconds per frame: 15 fps gives round(66.67) = 67.
            encoder.SetDelay(Mathf.RoundToInt(1000.0f / fps));

            var saveGIFWorker = new SA.GIF.Worker(System.Threading.ThreadPriority.Normal);
            saveGIFWorker.m_Encoder = encoder;
            saveGIFWorker.m_Frames = frames;
            // The file is named from the current local time down to fractions of a second, inside
            // the persistent data path.
            saveGIFWorker.m_FilePath = Application.persistentDataPath + "/" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif";
            saveGIFWorker.m_OnFileSaved = OnFileSaved;
            saveGIFWorker.m_OnFileSaveProgress = OnFileSaveProgress;
            saveGIFWorker.Start();
        }

        #endregion

        /// <summary>
        /// Textures and sprites are destroyed explicitly because they are not cleaned up with the
        /// scene. A failure to delete the folder is only logged.
        /// </summary>
        private void OnDestroy()
        {
            foreach (var texture in textures)
            {
                Destroy(texture);
            }
            foreach (var sprite in sprites)
            {
                Destroy(sprite);
            }

            try
            {
                Directory.Delete(ScoreEvent.RawAnimation, true);
            }
            catch (Exception exc)
            {
                UnityEngine.Debug.Log(exc);
            }
        }

        private void OnFileSaved(int id, string path)
        {
            Saved = true;
            Saving = false;

            var directory = Path.GetDirectoryName(path);
            // Opens the folder that contains the saved GIF through a file URL.
            Process.Start("file://" + directory);
        }

        private void OnFileSaveProgress(int id, float percent)
        {
            savingPercent = percent;
        }

        #endregion
        #endregion

        /// <summary>
        /// Index-aligned lists: sprite i wraps texture i, and both are filled in sorted frame
        /// order.
        /// </summary>
        List<Texture2D> textures = new List<Texture2D>();
        List<Sprite> sprites = new List<Sprite>();
    }
}
