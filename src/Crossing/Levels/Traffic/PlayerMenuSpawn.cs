/*
 * Shows the car chosen in the menu. A single registered spawn point replaces any car it holds with
 * a new instance of the given prefab, placed under itself at its own position and rotation, then
 * makes it hop shortly after. SpawnAttachment starts a coroutine that only waits for the end of
 * the frame.
 */
using Crossing.Levels.Traffic.Attachments;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Crossing.Levels.Traffic {
    public class PlayerMenuSpawn : MonoBehaviour {
        public static PlayerMenuSpawn Instance;

        public PlayerMenuCar Car;

        private void Awake() {
            Instance = this;
        }

        private void OnDestroy() {
            if (this == Instance) {
                Instance = null;
            }
        }

        public void SpawnCar(PlayerMenuCar car) {
            StartCoroutine(SpawnCarSequence(car));
        }

        private IEnumerator SpawnCarSequence(PlayerMenuCar car) {
            // Only the previous car is removed; Car then points at the new instance, which the
            // delayed check below compares against.
            if (Car) {
                Destroy(Car.gameObject);
            }

            GameObject instance = Instantiate(car.gameObject, transform.position, transform.rotation, transform);
            Car = instance.GetComponent<PlayerMenuCar>();

            // After a second the new car gets an upward jolt at its front, giving it a small hop,
            // unless another car has taken its place since.
            yield return new WaitForSeconds(1f);

            if (Car.gameObject == instance)
                Car.Rigidbody.AddForceAtPosition(Vector3.up * 2f, Car.transform.position + Car.transform.forward, ForceMode.VelocityChange);
        }

        public void SpawnAttachment(AttachmentSlot slot, GameObject attachment) {
            StartCoroutine(SpawnAttachmentSequence(slot, attachment));
        }

        private IEnumerator SpawnAttachmentSequence(AttachmentSlot slot, GameObject attachment) {
            yield return new WaitForEndOfFrame();
        }
    }
}
