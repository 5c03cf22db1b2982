/*
 * Holds one leaderboard row's values and writes them into its child texts and image in Start. The
 * spawner must set the values before Start runs. Any child that is not assigned is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using FullInspector;

namespace Crossing.Interface
{
    public class LeaderboardItem : BaseBehavior
    {
        [InspectorCategory("Setup")]
        public int Position;
        [InspectorCategory("Setup")]
        public string Name;
        [InspectorCategory("Setup")]
        public int Score;
        [InspectorCategory("Setup")]
        public bool Marked;
        [InspectorCategory("Setup")]
        public Color MarkedColor;
        [InspectorCategory("Setup")]
        public Color UnmarkedColor;
        [InspectorCategory("Hierarchy")]
        public Text PositionText;
        [InspectorCategory("Hierarchy")]
        public Text NameText;
        [InspectorCategory("Hierarchy")]
        public Text ScoreText;
        [InspectorCategory("Hierarchy")]
        public Image MarkedImage;

        void Start()
        {
            if (PositionText)
            {
                // Position is zero-based, so position 0 shows as "1.".
                PositionText.text = (Position + 1).ToString() + ".";
            }

            if (NameText)
            {
                NameText.text = Name;
            }

            if (ScoreText)
            {
                ScoreText.text = Score.ToString();
            }

            if (MarkedImage)
            {
                // Leaderboard sets Marked for the local player's row, so that row is tinted
                // differently.
                MarkedImage.color = Marked ? MarkedColor : UnmarkedColor;
            }
        }
    }
}
