namespace Belrirel.Core.Drills;

/// <summary>
/// How opponents play preflop in a drill; OpponentBehaviorRules applies each mode.
/// </summary>
public enum OpponentPreflopBehavior
{
    Realistic,
    ReducedFolding,
    ForcePreflopHeroDecision,
    ForcePostflop
}
