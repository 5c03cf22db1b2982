/*
 * Makes the child Car speak a random intro line at random intervals while the game is in
 * LevelIntro, and one random exit line when that state ends. It listens to StateManager's exit
 * event from Start until OnDestroy.
 */
using System;

using Crossing.Levels.Pedestrians;
using Crossing.Levels.Traffic;

using UnityEngine;

namespace Crossing.Levels.Dialogs
{
    public class IntroDialog : MonoBehaviour
    {
        public float MinSpeakTime;

        public float MaxSpeakTime;

        private Car car;

        private float nextSpeakTime;

        public string[] Lines = new string[0];

        public string[] ExitLines = new string[0];
        
	    // Use this for initialization
	    private void Start()
        {
            this.car = GetComponentInChildren<Car>();

            // The next line is due after a random interval between MinSpeakTime and MaxSpeakTime.
            this.nextSpeakTime = Time.time + UnityEngine.Random.Range(this.MinSpeakTime, this.MaxSpeakTime);

            StateManager.Instance.OnExit.AddListener(this.OnStateExit, true);
	    }
	    
	    // Update is called once per frame
	    private void Update()
        {
            // With no lines, nothing is spoken; otherwise a line is spoken only during the
            // LevelIntro state.
            if (this.Lines.Length > 0 && StateManager.Instance.State == State.LevelIntro && Time.time > this.nextSpeakTime)
            {
                this.car.Speak(this.Lines[UnityEngine.Random.Range(0, this.Lines.Length)]);

                this.nextSpeakTime = Time.time + UnityEngine.Random.Range(this.MinSpeakTime, this.MaxSpeakTime);
            }
	    }

        private void OnStateExit(State state)
        {
            // Exits from other states are ignored, as is an empty ExitLines array.
            if (state != State.LevelIntro || this.ExitLines.Length == 0)
            {
                return;
            }

            this.car.Speak(this.ExitLines[UnityEngine.Random.Range(0, this.ExitLines.Length)], true);
        }

        private void OnDestroy()
        {
            StateManager.Instance.OnExit.RemoveListener(this.OnStateExit);
        }
    }
}
