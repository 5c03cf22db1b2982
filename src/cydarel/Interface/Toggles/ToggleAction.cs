/*
 * Base for components that react to a Toggle: Awake finds the enclosing Menu and MenuScreen and
 * the first Toggle on this object or below, and routes its value changes to OnToggle.
 */
using FullInspector;
using UnityEngine.UI;

namespace cydarel.Interface.Toggles
{
	public abstract class ToggleAction : BaseBehavior
	{
		[InspectorCategory("Debug")]
		[ShowInInspector]
		protected Menu Menu;
		[InspectorCategory("Debug")]
		[ShowInInspector]
		protected MenuScreen Screen;
		[InspectorCategory("Debug")]
		[ShowInInspector]
		protected Toggle Toggle;

		protected override void Awake()
		{
			base.Awake();

			this.Menu = GetComponentInParent<Menu>();
			Screen = GetComponentInParent<MenuScreen>();

			Toggle = GetComponentInChildren<Toggle>();
			// With no Toggle found OnToggle is never called, and subclasses must expect Toggle to
			// be null.
			if (Toggle != null)
			{
				Toggle.onValueChanged.AddListener(OnToggle);
			}
		}

		protected virtual void Start()
		{
		}

		protected abstract void OnToggle(bool value);
	}
}
