/*
 * Aims a turret and barrel mounted on a car at other cars. Targets come from an overlap sphere,
 * filtered to cars that are neither exploded nor exploding and whose mesh is visible, and one is
 * picked at random. Each LateUpdate drops a target that leaves the min–max range, explodes or goes
 * off screen. It then computes yaw and pitch relative to the owning car's chassis and eases both
 * transforms toward them. With no valid target the desired angles return to zero.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Traffic
{
	public class TurretControl : BaseBehavior
	{
		public Transform Turret;
		public Transform Barrel;

		public float TurretSpeed;
		public float BarrelSpeed;

		public float TurretLimit;
		public float BarrelUpperLimit;
		public float BarrelLowerLimit;

		public float TargetMinRange;
		public float TargetMaxRange;

		public LayerMask TargetMask;

		public Car Target;
		MeshRenderer targetMeshRenderer;

		List<Car> targets = new List<Car>();

		Car car;

		float currentTurretAngle;
		float desiredTurretAngle;

		float currentBarrelAngle;
		float desiredBarrelAngle;

		protected override void Awake()
		{
			base.Awake();
			car = GetComponent<Car>();
		}

		void FindTarget()
		{
			var colliders = Physics.OverlapSphere(this.Turret.position, this.TargetMaxRange, this.TargetMask);
			if(colliders.Length > 0)
			{
				targets.Clear();
				foreach(var collider in colliders)
				{
					var car = collider.GetComponentInParent<Car>();
					if(!car || car.Exploded || car.Exploding)
						continue;

					var meshRenderer = car.GetComponentInChildren<MeshRenderer>();
					if(!meshRenderer.isVisible)
						continue;

					targets.Add(car);
				}

				if(targets.Count > 0)
				{
					Target = targets[Random.Range(0, targets.Count)];
					targetMeshRenderer = Target.GetComponentInChildren<MeshRenderer>();
				}

			}
		}

		void LateUpdate()
		{
			var keepTarget = true;
			if(!this.Target)
			{
				keepTarget = false;
			}

			if(this.Target)
			{
				var diff = this.Turret.position - this.Target.CarController.COM.position;
				var dist = diff.sqrMagnitude;
				if(dist > this.TargetMaxRange * this.TargetMaxRange || dist < this.TargetMinRange * this.TargetMinRange || this.Target.Exploded || this.Target.Exploding || !targetMeshRenderer.isVisible)
				{
					keepTarget = false;
				}
			}

			if(!keepTarget)
			{
				this.FindTarget();
				// A newly found target is not aimed at in this frame, because keepTarget stays
				// false; aiming starts next frame while the turret eases back toward zero.
				desiredTurretAngle = 0;
				desiredBarrelAngle = 0;

			}

			if(this.Target)
			{
				if(keepTarget)
				{
					var targetRelative = car.CarController.chassis.transform.InverseTransformPoint(this.Target.CarController.COM.position);

					var localDir = (targetRelative - this.Turret.localPosition).normalized;
					// Yaw comes from the target's chassis-local X and Z, so a point at x 1, z 1
					// gives 45 degrees, which is then clamped to ±TurretLimit.
					this.desiredTurretAngle = Mathf.Atan2(targetRelative.x, targetRelative.z) * Mathf.Rad2Deg;
					this.desiredTurretAngle = Mathf.Clamp(this.desiredTurretAngle, -this.TurretLimit, this.TurretLimit);
						
					// Pitch is the arcsine of the normalized direction's height, so it stays
					// within ±90 degrees before clamping; the lower bound is BarrelLowerLimit
					// negated.
					this.desiredBarrelAngle = Mathf.Asin(localDir.y) * Mathf.Rad2Deg;
					this.desiredBarrelAngle = Mathf.Clamp(this.desiredBarrelAngle, -this.BarrelLowerLimit, this.BarrelUpperLimit);
				}
			}




			{
				var quat = Quaternion.AngleAxis(desiredTurretAngle, Vector3.up);
				// Slerp by speed × deltaTime covers a fraction of the remaining angle each frame,
				// e.g. a speed of 5 at 0.02 s covers 10%.
				this.Turret.localRotation = Quaternion.Slerp(this.Turret.localRotation, quat, this.TurretSpeed * Time.deltaTime);

			}
			{
				var quat = Quaternion.AngleAxis(desiredBarrelAngle, Vector3.right);
				this.Barrel.localRotation = Quaternion.Slerp(this.Barrel.localRotation, quat, this.BarrelSpeed * Time.deltaTime);

			}
		}

		void OnDrawGizmos()
		{
			Gizmos.DrawLine(this.Barrel.position, this.Barrel.position - this.Barrel.forward * this.TargetMaxRange);
		}
	}
}
