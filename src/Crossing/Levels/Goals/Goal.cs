/*
 * Base behaviour for a level goal. On Start it configures the level timer and registers with
 * LevelGoals. It records the index of the module it sits in, creates its title text and prepares
 * its score event. Each frame, until the goal completes, Check runs; by default it fails the goal
 * once the player is more than one module ahead. Complete and Fail each run at most once, are
 * mutually exclusive, and destroy the goal, which unregisters it in OnDestroy. A Payload is moved
 * out from under the goal and destroyed only when the parent module despawns.
 */
using UnityEngine;
using Crossing.Cameras;
using Crossing.Effects;
using Crossing.Levels.Generators;
using cydarel.Utilities;

namespace Crossing.Levels.Goals
{
    public abstract class Goal : MonoBehaviour
    {
        [Header("Setup")]
        public string Name;
        public string Text;
        public bool Timed = false;
        public int MinTimeToComplete;
        public int MaxTimeToComplete;
        public Transform Payload;
        public CameraPosition CameraPosition;
        public GameObject CompletedEffectPrefab;
        public Vector3 CompletedEffectOffset;

        [Header("Dialog")]
        public string TitleLine;

        [Header("Score")]
        public int Score = 0;
        public string ScoreText;
        public int Coins = 0;

        [Header("Debug")]
        public bool Completed = false;
        public bool Failed = false;

        public SafeEvent<Goal> OnCompleted = new SafeEvent<Goal>();
        public SafeEvent<Goal> OnFail = new SafeEvent<Goal>();

        protected InfiniteLevelModule module;
        protected int moduleIndex;

        protected Effects.GoalTextEffect goalText;

        protected ScoreEvent scoreEvent;

        protected virtual void Start()
        {
            if (LevelTimer.Instance)
            {
                if(Timed)
                {
                    // The float Random.Range includes both ends. The cast truncates, so Min 10 and
                    // Max 20 give 10 to 19, and 20 only when the roll is exactly 20.
                    float time = Random.Range((float)MinTimeToComplete, MaxTimeToComplete);
                    LevelTimer.Instance.SetTime((int)time);
                    LevelTimer.Instance.Enabled = true;
                }
                else
                {
                    LevelTimer.Instance.Enabled = false;
                }
            }

            if (LevelGoals.Instance)
                LevelGoals.Instance.AddGoal(this);

            // Try to find the parenting module.
            module = GetComponentInParent<InfiniteLevelModule>();

            // Without a parent module, moduleIndex stays 0, so Check compares against module 0.
            if (module)
                moduleIndex = module.Index;

            // Create a goal effect with the name.
            if (TitleLine.Length > 0)
                goalText = EffectInterface.Instance.GoalText(transform, TitleLine);

            scoreEvent = new ScoreEvent(transform.position, Score, ScoreText);

            if (Payload)
            {
                // Moving the payload up to the goal's parent keeps it alive when the goal destroys
                // itself on completion.
                Payload.parent = transform.parent;
                Payload.name = Name + " (Payload)";

                // The listener removes itself after destroying the payload, so it runs once.
                module.OnDespawn.AddListener(OnModuleDespawn, true);
            }
        }

        private void OnModuleDespawn(InfiniteLevelModule module)
        {
            Destroy(Payload.gameObject);
            module.OnDespawn.RemoveListener(OnModuleDespawn);
        }

        protected void Update()
        {
            if (Completed)
                return;

            Check();
        }

        public virtual void Check()
        {
            if (InfiniteLevelGenerator.InfiniteInstance == null)
                return;

            // PlayerModuleIndex only grows, through the zone listeners set up in the generator. A
            // goal in module 5 fails once the player reaches module 7.
            if (InfiniteLevelGenerator.InfiniteInstance.PlayerModuleIndex > moduleIndex + 1)
                Fail();
        }

        public void Complete()
        {
            // This guard makes completion and failure final and exclusive. A later call does
            // nothing, even before the object is destroyed.
            if (Completed || Failed)
                return;
            Completed = true;

            if (LevelStats.Instance)
                LevelStats.Instance.AddGoalCompleted(this);

            // Add score.
            if (scoreEvent != null)
                scoreEvent.Position = transform.position;
            // The score position is updated to where the goal is now before the score is added.
            LevelScore.Instance.AddTemp(scoreEvent, false);

            // Add coin.
            LevelScore.Instance.AddCoin(Coins);

            if (CompletedEffectPrefab)
                Effects.EffectsFactory.Spawn(CompletedEffectPrefab, transform.position + CompletedEffectOffset, default(Quaternion), 5.0f);

            OnCompleted.Invoke(this);
            // Destroying the goal runs OnDestroy, which removes it from LevelGoals.
            Destroy(gameObject);
        }

        public void Fail()
        {
            if (Completed || Failed)
                return;

            Failed = true;
            OnFail.Invoke(this);
            Destroy(gameObject);
        }

        protected virtual void OnDestroy()
        {
            if (LevelGoals.Instance)
                LevelGoals.Instance.RemoveGoal(this);
        }
    }
}
