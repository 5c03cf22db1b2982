using System.Reflection;
using UnityEngine;

namespace cydarel.Tweening
{
	/// <summary>
	/// One animated value of a target. It keeps no state, so one property serves every tween of a
	/// shared config; the tween keeps each target's start value.
	/// </summary>
	public abstract class AbstractTweenProperty
	{
		[SerializeField]
		protected bool isRelative;

		protected AbstractTweenProperty(bool isRelative)
		{
			this.isRelative = isRelative;
		}

		/// <summary>
		/// Two properties with the same name on the same target fight over one value.
		/// </summary>
		public abstract string propertyName { get; }

		/// <summary>
		/// Whether the target has the value this property animates.
		/// </summary>
		internal abstract bool validate(object target);

		internal abstract object read(object target);

		internal abstract void tick(object target, object start, float easedTime);

		protected Color Between(Color start, Color end, float t)
		{
			if (isRelative)
			{
				end += start;
			}
			return start + (end - start) * t;
		}
	}

	public class ColorTweenProperty : AbstractTweenProperty
	{
		[SerializeField]
		private string name;
		[SerializeField]
		private Color endValue;

		public ColorTweenProperty(string name, Color endValue, bool isRelative) : base(isRelative)
		{
			this.name = name;
			this.endValue = endValue;
		}

		public override string propertyName
		{
			get { return name; }
		}

		internal override bool validate(object target)
		{
			var type = target.GetType();
			var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			var field = type.GetField(name);
			return (property != null && property.PropertyType == typeof(Color)) || (field != null && field.FieldType == typeof(Color));
		}

		internal override object read(object target)
		{
			var type = target.GetType();
			var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			return property != null ? property.GetValue(target) : type.GetField(name).GetValue(target);
		}

		internal override void tick(object target, object start, float easedTime)
		{
			var type = target.GetType();
			var value = Between((Color)start, endValue, easedTime);
			var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			if (property != null)
			{
				property.SetValue(target, value);
			}
			else
			{
				type.GetField(name).SetValue(target, value);
			}
		}
	}

	/// <summary>
	/// Tweens the colour of a CanvasRenderer target.
	/// </summary>
	public class CanvasRendererColorProperty : AbstractTweenProperty
	{
		[SerializeField]
		private Color endValue;

		public CanvasRendererColorProperty(Color endValue, bool isRelative) : base(isRelative)
		{
			this.endValue = endValue;
		}

		public override string propertyName
		{
			get { return "canvasRendererColor"; }
		}

		internal override bool validate(object target)
		{
			return target is CanvasRenderer;
		}

		internal override object read(object target)
		{
			return ((CanvasRenderer)target).GetColor();
		}

		internal override void tick(object target, object start, float easedTime)
		{
			((CanvasRenderer)target).SetColor(Between((Color)start, endValue, easedTime));
		}
	}
}
