/*
 * Fills one leaderboard list from the leaderboard service when it starts. Centered picks either
 * the entries around the player or the top entries for Name. The object destroys itself when there
 * is no service or the list is empty, so no empty board is ever shown. Otherwise it sets the
 * header from the leaderboard definition's title, falling back to the enum name. It then spawns
 * one ItemPrefab per entry under ItemParent and copies the entry's fields into the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FullInspector;
using Crossing.Services;
using cydarel.Promises;

namespace Crossing.Interface
{
    public class Leaderboard : BaseBehavior
    {
        [InspectorCategory("Setup")]
        public LeaderboardName Name;
        [InspectorCategory("Setup")]
        public bool Centered = true;
        [InspectorCategory("Hierarchy")]
        public Text HeaderText;
        [InspectorCategory("Hierarchy")]
        public RectTransform ItemParent;
        [InspectorCategory("Hierarchy")]
        public GameObject ItemPrefab;

        private List<LeaderboardEntry> entries;

        void Start()
        {
            if (ServiceManager.Instance.LeaderboardService == null)
            {
                Destroy(gameObject);
                return;
            }

            if (Centered)
            {
                entries = ServiceManager.Instance.LeaderboardService.GetLeaderboardAroundPlayer(Name);
            }
            else
            {
                entries = ServiceManager.Instance.LeaderboardService.GetTopLeaderboard(Name);
            }

            if (entries.Count <= 0)
            {
                Destroy(gameObject);
                return;
            }

            if (HeaderText)
            {
                if (ServiceManager.Instance.LeaderboardDefinitions.ContainsKey(Name))
                {
                    HeaderText.text = ServiceManager.Instance.LeaderboardDefinitions[Name].Title;
                }
                else
                {
                    HeaderText.text = Name.ToString();
                }
            }

            foreach (var entry in entries)
            {
                var item = Instantiate(ItemPrefab);
                // Passing false keeps the prefab's local layout instead of its world position,
                // which UI children inside a layout need.
                item.transform.SetParent(ItemParent, false);

                var leaderboardItem = item.GetComponent<LeaderboardItem>();

                leaderboardItem.Position = entry.Position;
                leaderboardItem.Name = entry.Name;
                leaderboardItem.Score = entry.Score;
                // These fields are set before the item's Start runs, and Start copies them into
                // the row's texts.
                leaderboardItem.Marked = entry.IsLocalPlayer;
            }
        }
    }
}
