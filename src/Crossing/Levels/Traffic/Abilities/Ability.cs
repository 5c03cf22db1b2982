/*
 * Base for player car abilities that run on a cooldown. Update counts Timer down and marks the
 * ability Available at zero. On the fire input it calls Activate, which restarts the cooldown and
 * runs the subclass's Power on the player car taken in Start.
 */
using Crossing.Interface;
using UnityEngine;

namespace Crossing.Levels.Traffic.Abilities
{
    public abstract class Ability : MonoBehaviour
    {
        protected Car Car;

        [Header("Setup")]
        public float Cooldown;

        [Header("Debug")]
        public bool Available;
        public float Timer;

        protected void Awake()
        {
            // Starts on cooldown, so an ability can't fire until Cooldown seconds have passed.
            Timer = Cooldown;
        }

        protected virtual void Start()
        {
            Car = PlayerCar.Instance;
        }

        public virtual void Update()
        {
            if (Timer > 0)
            {
                Available = false;
                Timer -= Time.deltaTime;
            }

            if (Timer <= 0)
                Available = true;

            if (InputWrapper.Instance.Fire || ControlButton.Fire)
                Activate();
        }

        public void Activate()
        {
            // Also covers the case where Start hasn't run yet or the car is gone.
            if (!Available || !Car || Car.Exploding)
                return;
            
            Available = false;
            Timer = Cooldown;

            Power();
        }

        public abstract void Power();

        protected virtual void OnDestroy()
        {

        }
    }
}
