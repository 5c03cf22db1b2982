/*
 * Marks a point on a car with the attachment slot it holds.
 */
using UnityEngine;

namespace Crossing.Levels.Traffic.Attachments
{
    public class AttachmentPosition : MonoBehaviour
    {
        public AttachmentSlot Slot;
    }
}
