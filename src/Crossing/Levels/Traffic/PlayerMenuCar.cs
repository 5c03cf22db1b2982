/*
 * A menu display copy of a car: on Awake it gathers the attachment positions from its children,
 * and after the base control it holds full brake and handbrake so it stays still.
 */
using Crossing.Levels.Traffic.Attachments;

using System.Collections.Generic;

using UnityEngine;

namespace Crossing.Levels.Traffic {
    public class PlayerMenuCar : Car {
        private List<AttachmentPosition> attachmentPositions = new List<AttachmentPosition>();

        protected override void Awake() {
            base.Awake();

            attachmentPositions.AddRange(GetComponentsInChildren<AttachmentPosition>());
        }

        protected override void Start() {
            base.Start();
        }

        protected override void Control() {
            base.Control();

            BrakeInput = 1f;
            HandbrakeInput = 1f;
        }
    }
}
