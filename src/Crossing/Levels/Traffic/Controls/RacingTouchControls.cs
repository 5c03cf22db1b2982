using UnityEngine;
using UnityEngine.Events;

using cydarel.Utilities;

using Crossing.Interface;

namespace Crossing.Levels.Traffic.Controls
{
	/// <summary>
	/// Drives the PlayerCar instance from the touch Gas and Brake buttons and the horizontal
	/// joystick, sharing the smoothing and handbrake pulse logic of the other schemes.
	/// </summary>
	public class RacingTouchControls : CarControls
	{
		private float handbrakeSteering;

		public override void Control()
		{
			PlayerCar player = PlayerCar.Instance;
			if (!player)
				return;

			bool gas = ControlButton.Gas;
			bool brake = ControlButton.Brake;
			
			if (player.CarController.speed < 5)
			{
				// Reverse mode changes only below speed 5. Gas while reversing applies the
				// handbrake.
				player.CarController.reversing = brake && !gas;
			}
			
			bool handbrake = false;
			if (player.CarController.reversing)
			{
				if (gas)
				{
					handbrake = true;
				}
			}
			
			// Direction (values between -1 and 1)
			player.GasInput = Mathf.Lerp(player.GasInput, gas ? 1 : 0, player.GasInterpolation * Time.deltaTime);
			// Reverse/Brake (values between -1 and 1)
			player.BrakeInput = Mathf.Lerp(player.BrakeInput, brake ? 1 : 0, player.BrakeInterpolation * Time.deltaTime);
			// Handbrake
			player.HandbrakeInput = Mathf.Lerp(player.HandbrakeInput, handbrake ? 1 : 0, player.BrakeInterpolation * Time.deltaTime);
			
			// Handbrake steering
			float handbrakeSteeringInput = 0;
			// Right wins when both are reported, and steering is zero when there is no joystick.
			if (HorizontalJoystick.Instance && HorizontalJoystick.Instance.Right)
				handbrakeSteeringInput++;
			else if (HorizontalJoystick.Instance && HorizontalJoystick.Instance.Left)
				handbrakeSteeringInput--;
			if ((handbrakeSteeringInput > 0.1f || handbrakeSteeringInput < -0.1f)
			    && player.CarController.speed > player.HandbrakeSteeringSpeedLimit)
			{
				this.handbrakeSteering += Time.deltaTime;
			} else
			{
				this.handbrakeSteering = 0;
			}
			// The handbrake is forced full and the timer drops by a fifth of the limit. For
			// example, a limit of 1 s repeats about every 0.2 s.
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
		}
	}
}
