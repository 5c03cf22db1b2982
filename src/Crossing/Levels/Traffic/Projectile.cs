/*
 * Physics shell pushed forward once on Start that explodes on its first collision.
 */
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Traffic
{
    public class Projectile : BaseBehavior
    {
        public float StartingVelocity;

        public float ExplosionRadius;
        public float ExplosionForce;
        public float ExplosionDamage;

        private Rigidbody rigidbody;

        protected override void Awake()
        {
            base.Awake();
            
            rigidbody = GetComponentInChildren<Rigidbody>();
        }

        private void Start()
        {
            // VelocityChange sets the speed directly, regardless of mass, along the body's local
            // forward.
            rigidbody.AddRelativeForce(Vector3.forward * StartingVelocity, ForceMode.VelocityChange);
        }

        private void OnCollisionEnter()
        {            
            // Destroy takes effect at the end of the frame, so transform.position is still valid
            // for the explosion below.
            Destroy(gameObject);

            Crossing.Effects.EffectsFactory.Explosion(transform.position, ExplosionRadius, ExplosionForce, ExplosionDamage);
        }
    }
}
