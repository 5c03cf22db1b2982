/*
 * Runs the police side of a chase: a wanted level, raised through Add, switches on tiers in
 * WantedStars, and the highest caps among active tiers set how many police cars may be kept ahead
 * of and behind the player. Each LateUpdate drops destroyed spawners and cars, fills a busted
 * meter while the player is slow near police, and ends the game when the meter fills. It then asks
 * the nearest spawners that report CanSpawn to spawn until each side's cap is met. Spawners
 * register themselves through the static Instance set in Awake.
 */
using FullInspector;
using cydarel.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Crossing.Levels.Traffic
{
    public class PoliceController : BaseBehavior
    {
        /// <summary>
        /// One wanted tier: Active is recomputed each frame as WantedLevel &gt;= Level, and Score
        /// with ScoreText is awarded when the tier switches on.
        /// </summary>
        [Serializable]
        public class WantedStar
        {
            public bool Active;
            public float Level;
            public int MaxBackPolice;
            public int MaxFrontPolice;
            public int Score;
            public string ScoreText;
        }

        [InspectorCategory("Setup")]
        public float StartingWantedLevel;

        [InspectorCategory("Setup")]
        public List<WantedStar> WantedStars = new List<WantedStar>();

        [InspectorCategory("Setup")]
        public float MaxBustedDistance;

        [InspectorCategory("Setup")]
        public float BustedSpeedPerCar;

        [InspectorCategory("Setup")]
        public float BustedReturnSpeed;

        [InspectorCategory("Setup")]
        public float BustedPlayerMaxSpeed;

        [InspectorCategory("Debug")]
        public float WantedLevel;

        [InspectorCategory("Debug")]
        public List<PoliceSpawner> PoliceSpawners = new List<PoliceSpawner>();

        [InspectorCategory("Debug")]
        public List<PoliceCar> PoliceCars = new List<PoliceCar>();

        [InspectorCategory("Debug")]
        public List<PoliceCar> FrontPoliceCars = new List<PoliceCar>();

        [InspectorCategory("Debug")]
        public List<PoliceCar> BackPoliceCars = new List<PoliceCar>();

        /// <summary>
        /// Progress from 0 to 1; reaching 1 during gameplay triggers a game over.
        /// </summary>
        [InspectorCategory("Debug")]
        public float Busted;

        public static PoliceController Instance;

        public SafeEvent<int> OnStarActive = new SafeEvent<int>();

        /// <summary>
        /// Reused each LateUpdate to hold the spawners allowed to spawn, ordered nearest first.
        /// </summary>
        private List<PoliceSpawner> activeSpawners = new List<PoliceSpawner>();

        protected override void Awake()
        {
            base.Awake();

            Instance = this;
        }

        private void Start()
        {
            // Reset before adding so the starting level is the only contribution, whatever the
            // field held in the inspector.
            WantedLevel = 0;

            Add(StartingWantedLevel);

            // Registered in Start, before the first LateUpdate, so tiers reached by the starting
            // level still pay out their score on the first frame.
            OnStarActive.AddListener(i =>
            {
                var star = WantedStars[i];

                // No score is given when there is no live player car.
                if (PlayerCar.Instance && !PlayerCar.Instance.Despawned)
                {
                    var score = new ScoreEvent(PlayerCar.Instance.transform.position, star.Score, star.ScoreText);

                    LevelScore.Instance.AddTemp(score);
                }
            });
        }

        void LateUpdate()
        {
            // Unity's overloaded null check also matches destroyed objects, so these drop spawners
            // and cars destroyed since the last frame.
            PoliceSpawners.RemoveAll(s => !s);
            PoliceCars.RemoveAll(c => !c);
            BackPoliceCars.RemoveAll(c => !c);
            FrontPoliceCars.RemoveAll(c => !c);

            // Default rate when no police is close; because the result is clamped to 0..1, the
            // meter only drains if BustedReturnSpeed is negative.
            float bustedSpeed = BustedReturnSpeed;

            // Police only count while the player is slower than BustedPlayerMaxSpeed; comparing
            // squared distances avoids a square root.
            if (PlayerCar.Instance && PlayerCar.Instance.CarController.speed < BustedPlayerMaxSpeed)
            {
                int nearCars = 0;

                foreach (var policeCar in PoliceCars)
                {
                    bool nearCar = (PlayerCar.Instance.transform.position - policeCar.transform.position).sqrMagnitude < MaxBustedDistance * MaxBustedDistance;

                    if (nearCar && !policeCar.Exploding && !policeCar.Exploded)
                        nearCars++;
                }

                // Rate grows with each near, intact police car: with BustedSpeedPerCar 0.25 and
                // two cars the meter rises 0.5 per second, filling from 0 in 2 seconds.
                if (nearCars > 0f)
                    bustedSpeed = nearCars * BustedSpeedPerCar;
            }

            Busted = Mathf.Clamp01(Busted + bustedSpeed * Time.deltaTime);

            // Checked every frame, but game over is only requested while the GameScreen is
            // showing.
            if (Busted >= 1f && Crossing.Interface.GameMenu.Instance.CurrentScreen is Crossing.Interface.GameScreen)
            {
                Crossing.Interface.GameMenu.Instance.GameOver("Busted");
            }

            int backPolice = 0;
            int frontPolice = 0;

            // Caps are the maximum over all active stars, so the list need not be ordered by
            // Level; a star that drops below its Level turns off and fires OnStarActive again when
            // reached anew.
            for (int i = 0; i < WantedStars.Count; i++)
            {
                var star = WantedStars[i];

                var wasActive = star.Active;

                star.Active = WantedLevel >= star.Level;

                if (!wasActive && star.Active)
                    OnStarActive.Invoke(i);

                if (star.Active)
                {
                    backPolice = Mathf.Max(backPolice, star.MaxBackPolice);
                    frontPolice = Mathf.Max(frontPolice, star.MaxFrontPolice);
                }
            }

            activeSpawners.Clear();
            activeSpawners.AddRange(PoliceSpawners.FindAll(p => p.CanSpawn));

            if (PlayerCar.Instance)
            {
                // Nearest spawners get the first chance, so new police appear close to the player.
                activeSpawners.Sort((a, b)
                    => (a.transform.position - PlayerCar.Instance.transform.position).sqrMagnitude.CompareTo((b.transform.position - PlayerCar.Instance.transform.position).sqrMagnitude));

            }

            // Counts grow as cars are added below, so the caps also hold within this loop.
            foreach (var spawner in activeSpawners)
            {
                if (spawner.Type == PoliceSpawner.PoliceSpawnerType.Front && frontPolice <= FrontPoliceCars.Count)
                    continue;

                if (spawner.Type == PoliceSpawner.PoliceSpawnerType.Back && backPolice <= BackPoliceCars.Count)
                    continue;

                // Spawn returns null when blocked; nothing is tracked then and the spawner can
                // retry next frame.
                var spawnedGo = spawner.Spawn();

                if (spawnedGo)
                {
                    var car = spawnedGo.GetComponentInChildren<PoliceCar>();

                    // Objects without a PoliceCar in their hierarchy are spawned but neither
                    // tracked nor counted toward the caps.
                    if (car)
                    {
                        if (spawner.Type == PoliceSpawner.PoliceSpawnerType.Front)
                            FrontPoliceCars.Add(car);
                        else if (spawner.Type == PoliceSpawner.PoliceSpawnerType.Back)
                            BackPoliceCars.Add(car);

                        PoliceCars.Add(car);
                    }
                }
            }
        }

        void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        /// <summary>
        /// Adds to the wanted level without bounds; a negative amount lowers it and can switch
        /// stars off.
        /// </summary>
        public void Add(float level)
        {
            WantedLevel += level;
        }
    }
}
