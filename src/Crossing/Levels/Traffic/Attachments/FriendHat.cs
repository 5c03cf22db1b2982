/*
 * A hat attachment that, when its joint breaks, removes the ability and also destroys
 * PedestrianJoint.
 */
using UnityEngine;

namespace Crossing.Levels.Traffic.Attachments
{
    public class FriendHat : Attachment
    {
        [Header("Friend Hat")]
        public Joint PedestrianJoint;

        public override void OnJointBreak(float force)
        {
            base.OnJointBreak(force);
            Destroy(PedestrianJoint);
        }
    }
}
