/*
 * Stands in a level module for an object that is created and removed later. When the enclosing
 * InfiniteLevelModule spawns or despawns, the placeholder adds its subclass's Spawn or Despawn to
 * PoolManager's frame queue instead of running it at once. Spawned changes as soon as the action
 * is queued, so repeated module events queue each action only once.
 */
using Crossing.Levels.Generators;
using UnityEngine;

namespace Crossing.Utility.Pools
{
	public abstract class PooledObjectPlaceholder : MonoBehaviour
	{
		public string Name;

		public bool Despawns = true;
		public bool Spawned;

		protected GameObject instance;
		protected InfiniteLevelModule module;

		//-----------------------------------------------------------------------------
		// Events
		// ----------------------------------------------------------------------------

		protected virtual void Awake()
		{
			module = GetComponentInParent<InfiniteLevelModule>();

			module.OnSpawn.AddListener((InfiniteLevelModule module) =>
			{
				if(!Spawned)
				{
					PoolManager.Instance.FrameQueue.Add(Spawn);
					Spawned = true;
				}
			}, true);

			module.OnDespawn.AddListener((InfiniteLevelModule module) =>
			{
				if(Spawned)
				{
					Spawned = false;

					PoolManager.Instance.FrameQueue.Add(Despawn);
				}

			}, true);
		}
		
		//-----------------------------------------------------------------------------
		// Public
		// ----------------------------------------------------------------------------

		/// <summary>
		/// Called when the placeholder is ready to spawn the trueobject.
		/// </summary>
		protected abstract void Spawn();

		/// <summary>
		/// Called when the placeholder wants to despawn the true object.
		/// </summary>
		protected abstract void Despawn();

		/// <summary>
		/// Unlike Spawn and Despawn, this destroys the instance at once without going through the
		/// frame queue.
		/// </summary>
		public virtual void ResetState()
		{
			Spawned = false;

			Destroy(instance);
		}
	}
}
