namespace Belrirel.Core.Drills;

/// <summary>
/// One option at the hero's decision with how often the solver plays it with the hero's hand.
/// </summary>
public sealed record DrillHeroStrategyOption(DrillStrategyOption Option, float Frequency);
