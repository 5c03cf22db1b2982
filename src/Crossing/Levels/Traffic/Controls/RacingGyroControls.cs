/*
 * Turns the Gas and Brake buttons and device tilt into smoothed gas, brake, handbrake and steering
 * values on the PlayerCar instance. With simple controls, it accelerates unless braking or
 * blocked. Tilting while fast pulses the handbrake.
 */
using UnityEngine;
using UnityEngine.Events;

using cydarel.Utilities;

using Crossing.Interface;

namespace Crossing.Levels.Traffic.Controls
{
	public class RacingGyroControls : CarControls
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

			bool gas = ControlButton.Gas;
			bool brake = ControlButton.Brake;

			if (Settings.Values.SimpleControls)
			{
				// With simple controls, gas is the inverse of brake, and being blocked counts as
				// braking.
				brake = player.IsBlocked || ControlButton.Brake;
				gas = !brake;
			}
			
			// Reverse mode changes only below speed 5, so holding brake at speed slows the car
			// instead of reversing it.
			if (player.CarController.speed < 5)
			{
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
			float handbrakeSteeringMovement = 0.4f;
			// Tilt is scaled so that 0.4 gives full lock. For example, an x of 0.2 gives 0.5, and
			// anything past ±0.4 clamps to ±1.
			float handbrakeSteeringInput = Mathf.Clamp(Input.acceleration.x / handbrakeSteeringMovement,
			                                           -1, 1);
			if ((handbrakeSteeringInput > 0.1f || handbrakeSteeringInput < -0.1f)
			    && player.CarController.speed > player.HandbrakeSteeringSpeedLimit)
			{
				this.handbrakeSteering += Time.deltaTime;
			} else
			{
				this.handbrakeSteering = 0;
			}
			// Each time the timer passes the limit, the handbrake is forced full and a fifth of
			// the limit is removed. For example, with a limit of 1 s, it pulses about every 0.2 s
			// while steering continues.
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
