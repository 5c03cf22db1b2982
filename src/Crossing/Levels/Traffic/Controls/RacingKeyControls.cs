/*
 * Reads forward, back, left, right and reset keys through InputWrapper and writes smoothed driving
 * input to the PlayerCar instance. Held steering at speed pulses the handbrake, and reset respawns
 * the car.
 */
using UnityEngine;
using UnityEngine.Events;

using cydarel.Utilities;

using Crossing.Interface;

namespace Crossing.Levels.Traffic.Controls
{
	public class RacingKeyControls : CarControls
	{
		/// <summary>
		/// handbrakeSteering holds the seconds of sustained steering above the speed limit.
		/// </summary>
		private float handbrakeSteering;

		public override void Control()
		{
			PlayerCar player = PlayerCar.Instance;
			if (!player)
				return;

			// Direction
			bool forward = InputWrapper.Instance.Forward;
			bool back = InputWrapper.Instance.Back;

			// Check if car is going backwards
			if (player.CarController.speed < 5)
			{
				// Reverse mode changes only below speed 5. Pressing forward while reversing
				// applies the handbrake.
				player.CarController.reversing = back && !forward;
			}

			// Handbrake
			bool handbrake = false;
			if (player.CarController.reversing)
			{
				if (forward)
				{
					handbrake = true;
				}
			}

			// Direction (values between -1 and 1)
			player.GasInput = Mathf.Lerp(player.GasInput, forward ? 1 : 0, player.GasInterpolation * Time.deltaTime);
			// Reverse/Brake (values between -1 and 1)
			player.BrakeInput = Mathf.Lerp(player.BrakeInput, back ? 1 : 0, player.BrakeInterpolation * Time.deltaTime);
			// Handbrake
			player.HandbrakeInput = Mathf.Lerp(player.HandbrakeInput, handbrake ? 1 : 0, player.BrakeInterpolation * Time.deltaTime);
			
			// Handbrake steering
			float handbrakeSteeringInput = 0;
			// Left is checked first, so holding both keys steers left.
			if (InputWrapper.Instance.Left)
				handbrakeSteeringInput--;
			else if (InputWrapper.Instance.Right)
				handbrakeSteeringInput++;
			if ((handbrakeSteeringInput > 0.1f || handbrakeSteeringInput < -0.1f)
			    && player.CarController.speed > player.HandbrakeSteeringSpeedLimit)
			{
				this.handbrakeSteering += Time.deltaTime;
			} else
			{
				this.handbrakeSteering = 0;
			}
			// Past the limit, the handbrake is forced full and the timer drops by a fifth of the
			// limit. For example, a limit of 1 s gives a pulse about every 0.2 s.
			if (this.handbrakeSteering > player.HandbrakeSteeringTimeLimit)
			{
				player.HandbrakeInput = 1;
				this.handbrakeSteering -= player.HandbrakeSteeringTimeLimit / 5;
			}
			
			// Steering (simple, no buttons)
			handbrakeSteeringInput = Mathf.Clamp(handbrakeSteeringInput, -1, 1);
			player.SteeringInput = Mathf.Lerp(player.SteeringInput, handbrakeSteeringInput,
			                                   player.SteeringInterpolation * Time.deltaTime);
			
			if (player.InAir)
			{
				Vector3 angular = new Vector3();
				angular.z = -player.SteeringInput * player.RollSpeed;
				angular.x = -(player.GasInput - player.BrakeInput) * player.PitchSpeed;
			}

			// Oops
			if (InputWrapper.Instance.Reset)
			{
				player.Respawn();
			}
		}
	}
}
