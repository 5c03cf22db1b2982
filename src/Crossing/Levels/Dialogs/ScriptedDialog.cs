/*
 * Plays a fixed list of timed lines, either through a parent Pedestrian or, when there is none, as
 * a chat bubble over Head, and can loop. Start fills in defaults for Head and LookAtTarget and
 * points any child LookAtIK at that target. It also turns off the pedestrian's own Speaks flag,
 * which OnDestroy restores. Update speaks at most one line per frame once nextSpeakTime has
 * passed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;


using Crossing.Effects;

namespace Crossing.Levels.Dialogs
{
    using Crossing.Levels.Pedestrians;

    using RootMotion.FinalIK;

    public class ScriptedDialog : MonoBehaviour
    {
        [Serializable]
        public class ScriptedDialogLine
        {
            public string Line;

            /// <summary>
            /// Duration is how long the line is shown; Delay is the time from this line to the next
            /// one.
            /// </summary>
            public float Duration;

            public float Delay;
        }

        [FormerlySerializedAs("Target")]
        public Transform Head;

        public Transform LookAtTarget;

        public float StartingDelay;

        public List<ScriptedDialogLine> Lines = new List<ScriptedDialogLine>();

        public bool Loops;

        public Color Color;

        private int currentLineIndex = 0;

        private float nextSpeakTime;

        private Pedestrian pedestrian;

        private bool pedestrianSpeaks;

        private LookAtIK lookAtIk;

        // Use this for initialization
        private void Start()
        {
            // The first line is due StartingDelay seconds after Start.
            this.nextSpeakTime = Time.time + this.StartingDelay;

            if (!this.Head)
            {
                this.Head = transform;
            }

            if (!this.LookAtTarget)
            {
                this.LookAtTarget = Crossing.Cameras.CrossingCamera.Instance.transform;
            }

            this.pedestrian = GetComponentInParent<Pedestrian>();

            if (this.pedestrian)
            {
                // The pedestrian's own Speaks value is saved so OnDestroy can restore it once the
                // script has finished.
                this.pedestrianSpeaks = this.pedestrian.Speaks;

                this.pedestrian.Speaks = false;
            }

            this.lookAtIk = GetComponentInChildren<LookAtIK>();

            if (this.lookAtIk)
            {
                this.lookAtIk.solver.target = this.LookAtTarget;
            }

            // Null entries are removed so that Update can index the list directly; it expects at
            // least one line to remain.
            this.Lines.RemoveAll(l => l == null);
        }

        // Update is called once per frame
        private void Update()
        {
            if (Time.time > this.nextSpeakTime)
            {
                var line = this.Lines[this.currentLineIndex];

                if (this.pedestrian)
                {
                    this.pedestrian.Speak(line.Line, 0f, false, line.Duration);
                }
                else
                {
                    EffectInterface.Instance.ChatDialog(this.Head, line.Line, this.Color, line.Duration);
                }

                // The schedule builds on the previous due time, not on Time.time, so frame timing
                // does not add drift. With StartingDelay 2 and delays 3 and 1, lines play at about
                // 2, 5 and 6 seconds.
                this.nextSpeakTime += line.Delay;

                this.currentLineIndex++;

                if (this.currentLineIndex >= this.Lines.Count)
                {
                    if (this.Loops)
                    {
                        this.currentLineIndex = 0;
                    }
                    else
                    {
                        // A non-looping script removes itself after its last line, which triggers
                        // OnDestroy and restores the pedestrian's Speaks flag.
                        Destroy(this);
                    }
                }
            }
        }

        private void OnDestroy()
        {
            if (this.pedestrian)
            {
                this.pedestrian.Speaks = this.pedestrianSpeaks;
            }
        }
    }
}
