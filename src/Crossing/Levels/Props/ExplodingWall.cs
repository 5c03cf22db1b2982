/*
 * Replaces a wall's undamaged model with its damaged one, together with an explosion, Delay
 * seconds after each entry into the Level state. Start shows only the undamaged model and
 * subscribes to state entries, and OnDestroy unsubscribes. Each entry into Level starts its own
 * sequence, and nothing switches back to the undamaged wall.
 */
using System.Collections;
using System.Collections.Generic;
using Crossing.Effects;
using UnityEngine;

namespace Crossing.Levels.Props
{
    public class ExplodingWall : MonoBehaviour
    {
        public GameObject Damaged;
        public GameObject Undamaged;
        public float Delay;

        public Vector3 ExplosionOffset;
        public float ExplosionRadius;
        public float ExplosionForce;
        public float ExplosionDamage;
        public LayerMask ExplosionLayers;

        private void Start()
        {
            Damaged.SetActive(false);
            Undamaged.SetActive(true);

            StateManager.Instance.OnEnter.AddListener(OnStateEnter);
        }

        private void Update()
        {
        }

        private IEnumerator Sequence()
        {
            yield return new WaitForSeconds(Delay);

            // The explosion is centred at ExplosionOffset taken in the wall's local space.
            EffectsFactory.Explosion(
                transform.TransformPoint(ExplosionOffset), ExplosionRadius, ExplosionForce, ExplosionDamage, ExplosionLayers);

            Damaged.SetActive(true);
            Undamaged.SetActive(false);
        }

        private void OnStateEnter(State state)
        {
            if (state == State.Level)
            {
                StartCoroutine(Sequence());
            }
        }

        private void OnDestroy()
        {
            StateManager.Instance.OnEnter.RemoveListener(OnStateEnter);
        }
    }
}
