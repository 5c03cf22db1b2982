/*
 * Destroys a wreck once it has spent Delay seconds outside the Front zone.
 */
using UnityEngine;

namespace Crossing.Levels.Traffic
{
	public class DestroyedCar : MonoBehaviour
	{
		public float Delay = 10;
		
		protected LevelZoneRegisty registry;
		
		protected float lastInBoundsTime;
	    
		void Start()
		{
			registry = GetComponent<LevelZoneRegisty>();
			
			lastInBoundsTime = Time.time;
		}
		
		void Update()
		{
			// Without a registry, the time is never refreshed, so the wreck is destroyed Delay
			// seconds after Start.
			if (registry && registry.InZone(LevelZone.ZoneType.Front))
			{
				// In Bounds
				lastInBoundsTime = Time.time;
			}
			
			float timeOutBounds = Time.time - lastInBoundsTime;
			if (timeOutBounds > Delay)
			{
				GameObject.Destroy(gameObject);
			}
		}
	}
}
