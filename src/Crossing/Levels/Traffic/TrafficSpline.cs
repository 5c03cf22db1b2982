/*
 * Finds the CurvySpline among its children on Awake, registers itself with TrafficController on
 * Start and unregisters on destroy, so the controller tracks which splines exist.
 */
using UnityEngine;
using FluffyUnderware.Curvy;
using FullInspector;

namespace Crossing.Levels.Traffic
{
	public class TrafficSpline : MonoBehaviour
	{
		[HideInInspector]
		public CurvySpline Spline;

		protected virtual void Awake()
		{
			this.Spline = GetComponentInChildren<CurvySpline>();
		}

		void Start()
		{
			if(TrafficController.Instance)
				TrafficController.Instance.AddSpline(this);
		}

		protected virtual void OnDestroy()
		{
			if(TrafficController.Instance)
				TrafficController.Instance.RemoveSpline(this);
		}
	}
}
