namespace Belrirel.Core.Drills;

public sealed class OpponentDrillBehavior
{
	/// <summary>
	/// By default, drills block preflop folds heads-up and require a hero action.
	/// </summary>
	public OpponentPreflopBehavior Preflop { get; set; } = OpponentPreflopBehavior.ForcePostflop;

	// One hero action forcing behaviors.
	public bool EnsureFirstHeroAction { get; set; } = true;
}
