/*
 * On Start, turns every setup's tweens into one flow and plays it, so all of them run under a
 * single timeline.
 */
using FullInspector;
using System.Collections.Generic;

namespace cydarel.Tweening
{
    public class GoTweenStart : BaseBehavior
    {
        public List<GoTweenSetup> Tweens = new List<GoTweenSetup>();

        private void Start()
        {
            GoTweenFlow flow = new GoTweenFlow();

            this.Tweens.ForEach(t =>
            {
                var tweens = t.CreateTweens();
                // Each tween's own delay is used as its start position in the flow.
                tweens.ForEach(t2 => flow.insert(t2.delay, t2));
            });

            flow.play();
        }
    }
}
