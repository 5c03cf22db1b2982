/*
 * Holds the dispatcher's UI image and a list of intro texts, each pairing a string with a
 * duration.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

namespace Crossing.Levels.Goals
{
    public class Dispatcher : BaseBehavior
    {
        [InspectorCategory("Setup")]
        public UnityEngine.UI.Image DispatcherImage;

        [InspectorCategory("Intro")]
        public List<DispatcherText> IntroTexts = new List<DispatcherText>();
    }
}

/// <summary>
/// A plain data pair: a line of text and a duration.
/// </summary>
public class DispatcherText
{
    public string Text;
    public float Duration;
}
