/*
 * Builds one GoTween per target component, all with the same Duration. Each tween's config comes
 * from SharedConfig's instance when SharedConfig is set, and otherwise from the obsolete Config
 * field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cydarel.Tweening
{
    public class GoTweenSetup
    {
        [Obsolete]
        public GoTweenConfig Config;

        public FullInspector.SharedInstance<GoTweenConfig> SharedConfig;

        public float Duration;
        public List<Component> Targets;

        public List<GoTween> CreateTweens()
        {
            var tweens = new List<GoTween>();
            // Targets must not be null. An empty list gives an empty result.
            this.Targets.ForEach(t => tweens.Add(new GoTween(t, this.Duration, (SharedConfig != null) ? (SharedConfig.Instance) : Config)));
            
            return tweens;
        }

        public List<GoTween> CreateTweens(Component target)
        {
            var tweens = new List<GoTween>();
            // Ignores Targets and wraps the given target in a one-element list, using the same
            // config choice.
            tweens.Add(new GoTween(target, this.Duration, (SharedConfig != null) ? (SharedConfig.Instance) : Config));
            return tweens;
        }

        
    }
}
