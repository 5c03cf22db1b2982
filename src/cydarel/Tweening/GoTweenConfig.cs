using System.Collections.Generic;
using UnityEngine;

namespace cydarel.Tweening
{
	/// <summary>
	/// The properties, delay, ease and update type that tweens made from it share.
	/// </summary>
	public class GoTweenConfig
	{
		public List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
		public float delay;
		public GoEaseType easeType;
		public GoUpdateType propertyUpdateType;

		public GoTweenConfig addTweenProperty(AbstractTweenProperty property)
		{
			tweenProperties.Add(property);
			return this;
		}

		/// <summary>
		/// Tweens the Color field or property of the target called propertyName to endValue, or by
		/// it when isRelative.
		/// </summary>
		public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative)
		{
			return addTweenProperty(new ColorTweenProperty(propertyName, endValue, isRelative));
		}
	}

	public class GoTweenCollectionConfig
	{
		public GoUpdateType updateType;

		public GoTweenCollectionConfig setUpdateType(GoUpdateType type)
		{
			updateType = type;
			return this;
		}
	}
}
