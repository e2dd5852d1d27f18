namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Why the drill table ended a hand: the engine's <see cref="Belrirel.Core.Drills.DrillHandEndReason"/>
/// values (mapped one to one by FromEngine) plus the table's own reasons.
/// </summary>
public enum HandEndReason
{
    Showdown,
    OpponentsFolded,
    HeroFolded,
    DrillEndpoint,
    NoPostflopSims,
    PreflopOnlyComplete,
    NoMultiwayPostflopSims,
    AllInRunout,
    PlayerTimeout,
    MisplayedAndSkipped,
    TargetHandsReached,
    SimsNotFound,
    PaywallUpgraded,
    PaywallDismissed,
    ErrorRetry,
    ErrorEndSession,
}
