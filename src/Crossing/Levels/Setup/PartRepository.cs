/*
 * Lists the player cars, traffic cars and attachments available for selection. Other code reaches
 * it through a static Instance that each Awake overwrites.
 */
using Crossing.Levels.Traffic;
using Crossing.Levels.Traffic.Attachments;
using FullInspector;
using System.Collections.Generic;

namespace Crossing.Levels.Setup
{
    public class PartRepository : BaseBehavior
    {
        public static PartRepository Instance;

        public List<PlayerCar> PlayerCars = new List<PlayerCar>();
        public List<TrafficCar> TrafficCars = new List<TrafficCar>();
        public List<Attachment> CarAttachments = new List<Attachment>();

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }
    }
}
