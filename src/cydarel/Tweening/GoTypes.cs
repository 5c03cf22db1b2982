namespace cydarel.Tweening
{
	/// <summary>
	/// Which loop advances a tween; TimeScaleIndependentUpdate runs on unscaled time, so it goes on
	/// while the game is paused.
	/// </summary>
	public enum GoUpdateType
	{
		Update,
		LateUpdate,
		FixedUpdate,
		TimeScaleIndependentUpdate
	}

	public enum GoEaseType
	{
		Linear,
		SineIn,
		SineOut,
		SineInOut,
		QuadIn,
		QuadOut,
		QuadInOut,
		CubicIn,
		CubicOut,
		CubicInOut
	}

	/// <summary>
	/// What adding a tween does to a running tween of the same target and property:
	/// RemoveRunningProperty takes the property from the running one.
	/// </summary>
	public enum GoDuplicatePropertyRuleType
	{
		None,
		RemoveRunningProperty
	}

	public enum GoTweenState
	{
		Running,
		Complete,
		Destroyed
	}
}
