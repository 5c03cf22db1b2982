using FullInspector;
using UnityEngine.UI;

namespace cydarel.Interface.Buttons
{
	/// <summary>
	/// Finds the first Button on or below this object in Awake and passes its clicks to OnClick.
	/// </summary>
	public abstract class ButtonAction : BaseBehavior
	{
		[InspectorCategory("Debug")]
		[ShowInInspector]
		protected Button Button;

		protected override void Awake()
		{
			base.Awake();

			Button = GetComponentInChildren<Button>();
			// With no Button found, OnClick is never wired up.
			if (Button != null)
			{
				Button.onClick.AddListener(OnClick);
			}
		}

		protected abstract void OnClick();
	}
}
