/*
 * Trigger volume that ends the game with Reason when any collider belonging to a PlayerCar enters
 * it, but only while GameScreen is the current screen.
 */
using Crossing.Levels.Traffic;

using UnityEngine;

namespace Crossing.Levels
{
    using Interface;

    public class GameOverArea : MonoBehaviour
    {
        public string Reason;

        private void OnTriggerEnter(Collider collider)
        {
            var playerCar = collider.GetComponentInParent<PlayerCar>();

            if (playerCar && GameMenu.Instance.CurrentScreen is GameScreen)
            {
                GameMenu.Instance.GameOver(this.Reason);
            }
        }
    }
}
