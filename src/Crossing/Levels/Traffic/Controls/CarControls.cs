/*
 * Base type for input schemes whose Control writes driving input once per call.
 */
using UnityEngine;

namespace Crossing.Levels.Traffic.Controls
{
	public abstract class CarControls
	{

		public abstract void Control();
	}
}
