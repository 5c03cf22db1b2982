/*
 * Creates tweens from each setup and registers them directly with Go, keeping them in a list so
 * they can be destroyed later. Pooling reuses the object: creation builds a fresh set and
 * destruction tears it down.
 */
using System.Collections.Generic;
using UnityEngine;
using FullInspector;

namespace cydarel.Tweening
{
    public class StartTweens : BaseBehavior, IFastPoolItem
    {
        public List<GoTweenSetup> Setups = new List<GoTweenSetup>();
        private List<GoTween> tweens = new List<GoTween>();

        private void Start()
        {
            Setups.ForEach(s =>
            {
                // This local list shadows the field, so the field is reached through this.
                var tweens = s.CreateTweens();
                tweens.ForEach(t => {
                    this.tweens.Add(t);
                    Go.addTween(t);
                });
            });
        }

        public void OnFastDestroy()
        {
            this.tweens.ForEach(t => t.destroy());
        }

        public void OnFastInstantiate()
        {
            // Clearing first drops tweens already destroyed by OnFastDestroy, so a later destroy
            // only touches this use's tweens.
            this.tweens.Clear();
            Setups.ForEach(s => {
                var tweens = s.CreateTweens();
                tweens.ForEach(t => {
                    this.tweens.Add(t);
                    Go.addTween(t);
                });
                });
        }

        private void OnDestroy()
        {
            this.tweens.ForEach(t => t.destroy());
        }
    }
}
