/*
 * Turns input axes into flags each frame. Movement flags stay true while held, while Fire, Camera,
 * Quit and Reset are true only on the frame a press begins.
 */
using UnityEngine;
using FullInspector;

namespace Crossing {
	public class InputWrapper : BaseBehavior {
	public static InputWrapper Instance;

		public bool Forward;
		public bool Back;
		public bool Right;
		public bool Left;

		private bool lastFire;
		private bool currentFire;
		public bool Fire;

		private bool lastCamera;
		private bool currentCamera;
		public bool Camera;

		private bool lastQuit;
		private bool currentQuit;
		public bool Quit;

		private bool lastReset;
		private bool currentReset;
		public bool Reset;

		protected override void Awake() {
			base.Awake();

			Instance = this;
		}

		void Update () {
		Forward = Input.GetAxis("forward") > 0.9f;
		Back = Input.GetAxis("back") > 0.9f;
		// Steering uses a 0.1 dead zone, while the other axes must pass 0.9.
		Right = Input.GetAxis("steering") > 0.1f;
		Left = Input.GetAxis("steering") < -0.1f;

		lastFire = currentFire;
		currentFire = Input.GetAxis("fire") > 0.9f;
		// Edge detection: axis values 1, 1, 0, 1 over four frames give Fire true, false, false,
		// true.
		Fire = currentFire && !lastFire;

		lastCamera = currentCamera;
		currentCamera = Input.GetAxis("camera") > 0.9f;
		Camera = currentCamera && !lastCamera;
		
		lastQuit = currentQuit;
		currentQuit = Input.GetAxis("quit") > 0.9f;
		Quit = currentQuit && !lastQuit;
		
		lastReset = currentReset;
		currentReset = Input.GetAxis("reset") > 0.9f;
		Reset = currentReset && !lastReset;
	}
	}
}
