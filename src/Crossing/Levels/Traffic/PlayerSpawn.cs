/*
 * Places the player's car when the level loads and launches it when play begins. Start subscribes
 * to state changes and spawns the configured car prefab at this transform. When the state goes
 * from LevelIntro to Level, it lifts the car after Delay, protects its attachments for a second
 * and pushes it forward, while control stays off for ControllableDelay. The listener is removed
 * again on destroy.
 */
using FullInspector;

using System.Collections;

using UnityEngine;

using Crossing.Levels.Setup;

namespace Crossing.Levels.Traffic {
    public class PlayerSpawn : BaseBehavior {
        public Transform Parent;

        public float Delay;
        public float ControllableDelay;
        public float StartingImpulse;
        public float UpOffset = 0.5f;

        private PlayerCar playerCar;

        private bool started;

        protected override void Awake() {
            base.Awake();
        }

        private void Start() {
            StateManager.Instance.OnChange.AddListener(OnStateChange);

            StartCoroutine(Spawn());
        }

        private IEnumerator Spawn() {
            // Without a configurator or a configured car, nothing is spawned and playerCar stays
            // null.
            if (LevelConfigurator.Instance && LevelConfigurator.Instance.PlayerCar) {
                GameObject carPrefab = LevelConfigurator.Instance.PlayerCar.gameObject;
                GameObject instance = Instantiate(carPrefab);

                playerCar = instance.GetComponent<PlayerCar>();
                playerCar.name = carPrefab.name;

                // An unset Parent falls back to this spawn point's own parent.
                Transform playerParent = Parent;

                if (!playerParent) {
                    playerParent = transform.parent;
                }

                playerCar.transform.parent = playerParent;
                playerCar.transform.position = transform.position;
                playerCar.transform.rotation = transform.rotation;
            }

            yield break;
        }

        private IEnumerator Speed() {
            yield return new WaitForSeconds(Delay);

            started = true;

            playerCar.transform.position += Vector3.up * UpOffset;

            StartCoroutine(playerCar.MakeAttachmentsUnbreakable(1f));
            // Impulse mode applies StartingImpulse as momentum in one go, so heavier cars start
            // slower.
            playerCar.Rigidbody.AddForce(transform.forward * StartingImpulse, ForceMode.Impulse);
        }

        private IEnumerator Controls() {
            playerCar.Controllable = false;

            yield return new WaitForSeconds(ControllableDelay);

            playerCar.Controllable = true;
        }

        private void OnStateChange(State from, State to) {
            // Only the change from LevelIntro to Level starts the launch; every other transition
            // is ignored.
            if (from != State.LevelIntro || to != State.Level) {
                return;
            }

            StartCoroutine(Speed());
            StartCoroutine(Controls());
        }

        private void OnDestroy() {
            StateManager.Instance.OnChange.RemoveListener(OnStateChange);
        }
    }
}
