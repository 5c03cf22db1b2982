/*
 * Holds the player's current level, car and per-slot attachments in one scene-wide instance, set
 * in Awake, so other code can read and reset the selection. Clear empties all three.
 */
using Crossing.Levels.Traffic;
using Crossing.Levels.Traffic.Attachments;
using FullInspector;
using System.Collections.Generic;

namespace Crossing.Levels.Setup
{
    public class LevelConfigurator : BaseBehavior
    {
        /// <summary>
        /// Set by the last instance to wake; nothing here clears it.
        /// </summary>
        public static LevelConfigurator Instance;

        [InspectorCategory("Debug")]
        public LevelInfo Level;
        [InspectorCategory("Debug")]
        public PlayerCar PlayerCar;
        [InspectorCategory("Debug")]
        public Dictionary<AttachmentSlot, Attachment> Attachments = new Dictionary<AttachmentSlot, Attachment>();

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public void Clear()
        {
            Level = null;
            PlayerCar = null;
            Attachments.Clear();
        }
    }
}
