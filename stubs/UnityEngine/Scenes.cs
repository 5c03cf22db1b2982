// Stand-in for the Unity engine: scenes. A scene's content is made by the builder the host registered
// under its name (Engine.RegisterScene); loading runs it with the new scene active for creation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads and unloads scenes, either at once or queued to a later frame, and ties objects to
    /// scenes through their scene data.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Action work;
        internal int startFrame;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1, unlike Unity's progress, which rises during loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data == null ? null : data.name; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public int handle { get { return data == null ? 0 : data.handle; } }
        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return Engine.objects.Where(g => g.sceneData == d && g.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.ActiveScene = scene.data;
            return true;
        }
        public static Scene GetSceneByName(string name) { return new Scene(Engine.scenes.LastOrDefault(s => s.name == name)); }

        /// <summary>
        /// The scene is built and activated at once, while Unity finishes a LoadScene on the next
        /// frame.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Action builder;
            if (!Engine.sceneBuilders.TryGetValue(name, out builder))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            if (mode == LoadSceneMode.Single)
                foreach (var s in Engine.scenes.ToArray()) Unload(s);
            var scene = new SceneData(name);
            Engine.scenes.Add(scene);
            var previous = Engine.ActiveScene;
            Engine.ActiveScene = scene;
            Engine.deferDepth++;
            try { builder(); }
            finally
            {
                Engine.deferDepth--;
                Engine.ActiveScene = mode == LoadSceneMode.Single || previous == null || !previous.isLoaded ? scene : previous;
            }
            Time.levelLoadTime = Time.time;
            foreach (var root in new Scene(scene).GetRootGameObjects()) Engine.ActivatePass(root);
        }

        /// <summary>The load happens on a later frame; isDone turns true then.</summary>
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(() => LoadScene(name, mode));
        }

        public static AsyncOperation UnloadSceneAsync(string name) { return UnloadSceneAsync(GetSceneByName(name)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            return Queue(() => Unload(scene.data));
        }

        static AsyncOperation Queue(Action work)
        {
            var op = new AsyncOperation { work = work, startFrame = Time.frameCount };
            pending.Add(op);
            return op;
        }

        static void Unload(SceneData scene)
        {
            foreach (var root in new Scene(scene).GetRootGameObjects()) Engine.DestroyNow(root);
            scene.isLoaded = false;
            Engine.scenes.Remove(scene);
            if (Engine.ActiveScene == scene)
                Engine.ActiveScene = Engine.scenes.FirstOrDefault() ?? new SceneData("Untitled");
        }

        internal static void Progress()
        {
            foreach (var op in pending.ToArray())
            {
                if (op.startFrame >= Time.frameCount) continue;
                pending.Remove(op);
                op.work();
                op.isDone = true;
            }
        }
    }
}
