/*
 * A part that fits into an AttachmentSlot on a car. Awake finds the first joint, rigidbody,
 * collider and ability on the part or its children. When the store service is active, it also
 * replaces Name and Description with those of the store item whose ID matches StoreItemId. When
 * the joint breaks the ability is destroyed, so the detached part no longer acts.
 */
using Crossing.Levels.Traffic.Abilities;
using Crossing.Services;
using UnityEngine;

namespace Crossing.Levels.Traffic.Attachments
{
    public class Attachment : MonoBehaviour
    {
        [Header("Setup")]
        public AttachmentSlot Slot;
        public string Name;
        public string Description;

        [Header("Service")]
        public string StoreItemId;
        public StoreItem StoreItem;

        [HideInInspector]
        public Joint Joint;
        [HideInInspector]
        public Rigidbody Rigidbody;
        [HideInInspector]
        public Abilities.Ability Ability;
        [HideInInspector]
        public Collider Collider;

        private void Awake()
        {
            Joint = GetComponentInChildren<Joint>();
            Rigidbody = GetComponentInChildren<Rigidbody>();
            Collider = GetComponentInChildren<Collider>();
            Ability = GetComponentInChildren<Abilities.Ability>();

            if (ServiceManager.Instance.StoreService != null && ServiceManager.Instance.StoreService.IsActive())
            {
                var items = ServiceManager.Instance.StoreService.GetStoreItems();
                // Find returns null when no ID matches, which leaves the inspector name and
                // description in place.
                StoreItem = items.Find(i => i.ID == StoreItemId);

                if (StoreItem != null)
                {
                    Name = StoreItem.Name;
                    Description = StoreItem.Description;
                }
            }
        }

        public virtual void OnJointBreak(float force)
        {
            Destroy(Ability);
        }
    }
}
