namespace cydarel.Tweening
{
	/// <summary>
	/// Which loop advances a tween; TimeScaleIndependentUpdate runs on unscaled time, so it goes on
	/// while the game is paused.
	/// </summary>
	public enum GoUpdateType
	{
		Update,
		TimeScaleIndependentUpdate
	}

	public enum GoEaseType
	{
		Linear,
		CubicIn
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
