/*
 * Slots attachments can occupy; Hat is the only one.
 */
namespace Crossing.Levels.Traffic.Attachments
{
    public enum AttachmentSlot
    {
        Hat
    }
}
