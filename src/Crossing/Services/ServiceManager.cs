/*
 * Finds the IService components on this object and its children and brings them up in three
 * phases: initialize all, then log in all, then refresh data, leaderboards and stores. Each phase
 * starts only after Promise.All of the previous phase resolves. As the initialization promises
 * resolve, the first service to finish becomes MainService. The first service of each specialised
 * interface fills DataService, StoreService or LeaderboardService, so those fields are set before
 * the refresh phase reads them.
 */
using System.Collections.Generic;
using FullInspector;
using cydarel.Promises;
using UnityEngine;

namespace Crossing.Services
{
    public class ServiceManager : BaseBehavior
    {
        public static ServiceManager Instance;

        public IService MainService;
        public IDataService DataService;
        public IStoreService StoreService;
        public ILeaderboardService LeaderboardService;

        public Dictionary<LeaderboardName, LeaderboardDefinition> LeaderboardDefinitions = new Dictionary<LeaderboardName, LeaderboardDefinition>();
        public List<IService> Services = new List<IService>();

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        private void Start()
        {
            // GetComponentsInChildren also returns components on this GameObject itself.
            Services.AddRange(GetComponentsInChildren<IService>());

            List<Promise> promises = new List<Promise>();
            foreach (IService s in Services)
            {
                // A separate local per iteration gives each callback its own service to capture,
                // rather than the shared loop variable.
                IService copy = s;
                Promise p = s.Initialize().Then(() =>
                {
                    // Slots are filled in order of completion, not list order, and only while
                    // still null, so a value assigned before Start is kept.
                    if (MainService == null)
                    {
                        MainService = copy;
                    }
                    if (DataService == null && copy is IDataService)
                    {
                        DataService = copy as IDataService;
                    }
                    if (LeaderboardService == null && copy is ILeaderboardService)
                    {
                        LeaderboardService = copy as ILeaderboardService;
                    }
                    if (StoreService == null && copy is IStoreService)
                    {
                        StoreService = copy as IStoreService;
                    }


                });
                promises.Add(p);
            }

            Promise.All(promises.ToArray()).Then((p) =>
            {
                // The same list is reused for every phase, so it is emptied before the next batch
                // is collected.
                promises.Clear();

                foreach (IService s in Services)
                {
                    Promise p2 = s.Login().Then(() =>
                    {
                    });

                    promises.Add(p2);
                }

                return Promise.All(promises.ToArray());
            }).Then((p) =>
            {
                promises.Clear();

                // Each refresh is added only when its service was found; with none found,
                // Promise.All receives an empty array.
                if (DataService != null)
                {
                    promises.Add(DataService.RefreshData());
                }

                if (LeaderboardService != null)
                {
                    promises.Add(LeaderboardService.RefreshLeaderboards());
                }

                if (StoreService != null)
                {
                    promises.Add(StoreService.RefreshStores());
                }

                return Promise.All(promises.ToArray());
            });
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
