namespace Belrirel.Core.Drills;

/// <summary>
/// Why a drill hand stopped.
/// </summary>
public enum DrillHandEndReason
{
    Showdown,
    OpponentsFolded,
    HeroFolded,
    DrillEndpoint,
    NoPostflopSims,
    PreflopOnlyComplete,
    NoMultiwayPostflopSims,
    AllInRunout
}

/// <summary>
/// What kind of failure ended a drill step.
/// </summary>
public enum DrillFailureKind
{
    Paywall,
    SimsNotFound,
    RateLimited
}
