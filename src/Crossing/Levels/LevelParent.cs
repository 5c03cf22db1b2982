/*
 * Loads one level scene at a time alongside the scenes already open, handing callers a promise
 * that resolves once the new level is ready. Each load unloads the current Level's scene, loads
 * the new scene additively and makes it active, and holds for at least MinLoadingTime. It then
 * resets LevelTime and the score, finds the scene's Level and raises OnLoadLevel. From that point,
 * LevelTime counts the seconds since the load finished.
 */
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using cydarel.Promises;
using cydarel.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Crossing.Levels
{
    public class LevelParent : BaseBehavior
    {
        public SafeEvent OnUnloadLevel = new SafeEvent();
        public SafeEvent<Level> OnLoadLevel = new SafeEvent<Level>();
        [InspectorCategory("Level")]
        public SharedInstance<LevelInfo> MainLevel;
        [InspectorCategory("Level")]
        public SharedInstance<LevelInfo> MenuLevel;
        [InspectorCategory("Level")]
        public List<SharedInstance<LevelInfo>> Levels = new List<SharedInstance<LevelInfo>>();
        [InspectorCategory("Level")]
        public Level LoadedLevel;
        [InspectorCategory("Setup")]
        public float MinLoadingTime;
        public float LevelTime;

        public static LevelParent Instance;

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        private void Start()
        {
        }

        private void Update()
        {
            LevelTime += Time.deltaTime;
        }

        public IEnumerator Unload()
        {
            // With no loaded level this finishes at once, and OnUnloadLevel is not raised.
            if (LoadedLevel)
            {
                Debug.Log("Unloading scene: " + LoadedLevel.Info.Instance.SceneName);
                var unload = SceneManager.UnloadSceneAsync(LoadedLevel.Info.Instance.SceneName);
                if (LoadedLevel)
                {
                    // The Level's object is destroyed right away instead of waiting for the scene
                    // unload to finish.
                    Destroy(LoadedLevel.gameObject);
                }

                while (!unload.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }

                OnUnloadLevel.Invoke();
            }
        }

        public Promise LoadDefault()
        {
            // The default is MenuLevel, not MainLevel.
            return Load(MenuLevel.Instance.SceneName);
        }

        public Promise Load(string name)
        {
            var deferred = new Deferred();
            // The sequence runs as a coroutine on this component, and the promise resolves only at
            // its end.
            StartCoroutine(LoadSequence(name, deferred));
            return deferred.Promise;
        }

        public IEnumerator LoadSequence(string name, Deferred deferred)
        {
            // Taken before unloading, so unload time counts toward MinLoadingTime: with 1.5 s
            // required and 0.4 s already spent, about 1.1 s more is waited.
            var time = Time.time;

            yield return Unload();
            yield return new WaitForEndOfFrame();

            Debug.Log("Loading scene: " + name);
            var load = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);

            while (!load.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            var scene = SceneManager.GetSceneByName(name);
            // Making the new scene active means objects created afterwards are placed in it.
            SceneManager.SetActiveScene(scene);

            // Keeps loading on screen for at least MinLoadingTime from the start of the sequence,
            // so only a load that finishes sooner waits.
            while (Time.time - time < MinLoadingTime)
            {
                yield return new WaitForEndOfFrame();
            }

            LevelTime = 0;

            LevelScore.Instance.Reset();

            // Takes the first active Level found; if the scene has none, OnLoadLevel receives
            // null.
            LoadedLevel = FindObjectOfType<Level>();
            OnLoadLevel.Invoke(LoadedLevel);
            deferred.Resolve();
        }
    }
}
