/*
 * Gives the first Rigidbody on this object or its children one velocity kick toward Target plus a
 * spin. This happens at Start when AutoStart is set, or when Key is pressed, and the tossed flag
 * limits it to once.
 */
using UnityEngine;

namespace Crossing.Utility
{
	/// <summary>
	/// A utility component for launching child rigidbodies towards the direction of the gameObject transform.
	/// </summary>
	public class Toss : MonoBehaviour
	{
		public Transform Target;

		public float Force;
		public Vector3 Torque;

		public KeyCode Key;
		public bool AutoStart;
		
		Rigidbody rigidbody;
		bool tossed;

		//-----------------------------------------------------------------------------
		// MonoBehaviour
		// ----------------------------------------------------------------------------
		
		void Awake()
		{
			rigidbody = GetComponentInChildren<Rigidbody>();

			if(!rigidbody)
			{
				Debug.LogError("No rigidbody. Aborting toss.");
                Destroy(gameObject);
			}

			if(!Target)
			{
				Debug.LogError("Not target for toss, Aborting toss.");
                Destroy(gameObject);
			}
		}
		
		void Start()
		{
			if(AutoStart)
				Launch();
		}

		void Update()
		{
			if(Input.GetKeyDown(Key))
				Launch();
		}
		
		//-----------------------------------------------------------------------------
		// Private
		// ----------------------------------------------------------------------------

		void Launch()
		{
			if(tossed)
				return;

			tossed = true;

			var dir = (Target.position - transform.position).normalized;
			// VelocityChange ignores mass, so Force is the speed added along the unit direction.
			// If Target sits at this position, the direction is zero and only the spin is applied.
			rigidbody.AddForce(dir * Force, ForceMode.VelocityChange);
			rigidbody.AddRelativeTorque(Torque, ForceMode.VelocityChange);
		}
	}
}
