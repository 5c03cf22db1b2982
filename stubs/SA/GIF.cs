// Replacement for the SA GIF recorder and encoder. The recorder keeps the camera's (blank, here)
// frames for its last seconds and saves them raw; the encoder hands on to SixLabors.ImageSharp to
// write a real animated GIF, on the worker's thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace SA.GIF
{
    public class Frame
    {
        public int Width, Height;
        /// <summary>Bottom row first, as the engine's textures keep them.</summary>
        public Color32[] Data;
    }

    public class Recorder
    {
        public enum RecorderState { Idle, Recording, Paused, SavingRaw, Saved }

        class Capture : MonoBehaviour
        {
            internal readonly List<Recorder> recorders = new List<Recorder>();
            void LateUpdate() { foreach (var r in recorders.ToArray()) r.Tick(Time.unscaledDeltaTime); }
        }

        readonly Camera camera;
        readonly Queue<byte[]> frames = new Queue<byte[]>();
        int width, height, fps = 15;
        float maxTime = 3f, sinceLast;

        public RecorderState State { get; private set; }
        public string SavedFilePath { get; private set; }
        public event Action<string> OnRawSaved;

        public Recorder(Camera camera) { this.camera = camera; }

        public void Setup(bool autoAspect, int width, int height, int fps, float bufferSize, int repeat, int quality)
        {
            this.width = width;
            this.height = height;
            this.fps = Math.Max(1, fps);
            maxTime = bufferSize;
        }

        public void Record()
        {
            if (State != RecorderState.Idle && State != RecorderState.Paused) return;
            State = RecorderState.Recording;
            var capture = camera.GetComponent<Capture>() ?? camera.gameObject.AddComponent<Capture>();
            if (!capture.recorders.Contains(this)) capture.recorders.Add(this);
        }

        public void Stop()
        {
            if (State == RecorderState.Recording) State = RecorderState.Paused;
        }

        public void FlushMemory()
        {
            frames.Clear();
            SavedFilePath = null;
            State = RecorderState.Idle;
        }

        void Tick(float deltaTime)
        {
            if (State != RecorderState.Recording) return;
            sinceLast += deltaTime;
            while (sinceLast >= 1f / fps)
            {
                sinceLast -= 1f / fps;
                frames.Enqueue(Grab());
                while (frames.Count > Mathf.Max(1, Mathf.RoundToInt(fps * maxTime))) frames.Dequeue();
            }
        }

        byte[] Grab()
        {
            var target = new RenderTexture(width, height, 24);
            var oldTarget = camera.targetTexture;
            var oldActive = RenderTexture.active;
            camera.targetTexture = target;
            camera.Render();
            RenderTexture.active = target;
            var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            texture.ReadPixels(new UnityEngine.Rect(0, 0, width, height), 0, 0);
            camera.targetTexture = oldTarget;
            RenderTexture.active = oldActive;
            return texture.GetRawTextureData();
        }

        /// <summary>Writes info.txt ("fps;width;height") and one N.raw RGB24 file a frame into the
        /// folder path under the data folder.</summary>
        public void SaveRaw(string path)
        {
            State = RecorderState.SavingRaw;
            var folder = Path.Combine(Application.persistentDataPath, path);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "info.txt"), fps + ";" + width + ";" + height);
            int i = 0;
            foreach (var frame in frames) File.WriteAllBytes(Path.Combine(folder, i++ + ".raw"), frame);
            SavedFilePath = folder;
            State = RecorderState.Saved;
            if (OnRawSaved != null) OnRawSaved(folder);
        }
    }

    public class Encoder
    {
        readonly int repeat;
        int delay = 100;

        /// <summary>repeat: 0 loops for ever, -1 plays once. Quality is the palette's and is left to the encoder.</summary>
        public Encoder(int repeat, int quality) { this.repeat = repeat; }

        /// <summary>Milliseconds a frame.</summary>
        public void SetDelay(int milliseconds) { delay = milliseconds; }

        internal void Write(List<Frame> frames, string path, Action<float> progress)
        {
            if (frames.Count == 0) throw new InvalidOperationException("No frames to encode");
            using (var gif = new Image<Rgba32>(frames[0].Width, frames[0].Height))
            {
                for (int i = 0; i < frames.Count; i++)
                {
                    var f = frames[i];
                    using (var image = new Image<Rgba32>(f.Width, f.Height))
                    {
                        for (int y = 0; y < f.Height; y++)
                            for (int x = 0; x < f.Width; x++)
                            {
                                var c = f.Data[(f.Height - 1 - y) * f.Width + x];
                                image[x, y] = new Rgba32(c.r, c.g, c.b, c.a);
                            }
                        image.Frames.RootFrame.Metadata.GetGifMetadata().FrameDelay = delay / 10;
                        gif.Frames.AddFrame(image.Frames.RootFrame);
                    }
                    progress((i + 1) / (float)frames.Count);
                }
                gif.Frames.RemoveFrame(0);
                gif.Metadata.GetGifMetadata().RepeatCount = (ushort)(repeat < 0 ? 1 : repeat);
                gif.SaveAsGif(path);
            }
        }
    }

    /// <summary>Encodes on its own thread; an exception, its own or a callback's, is logged as the engine does.</summary>
    public class Worker
    {
        static int nextId;
        readonly Thread thread;
        readonly int id = Interlocked.Increment(ref nextId);

        public Encoder m_Encoder;
        public List<Frame> m_Frames;
        public string m_FilePath;
        public Action<int, string> m_OnFileSaved;
        public Action<int, float> m_OnFileSaveProgress;

        public Worker(System.Threading.ThreadPriority priority)
        {
            thread = new Thread(Run) { Priority = priority, IsBackground = true };
        }

        public void Start() { thread.Start(); }

        void Run()
        {
            try
            {
                m_Encoder.Write(m_Frames, m_FilePath, p => { if (m_OnFileSaveProgress != null) m_OnFileSaveProgress(id, p); });
                if (m_OnFileSaved != null) m_OnFileSaved(id, m_FilePath);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
