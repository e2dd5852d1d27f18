namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Why the drill table paused between hands.
/// </summary>
public enum DrillPauseReason
{
    PauseAfterEveryHand,
    RequestedSitOut,
    PlayerTimeout,
    EndOfSession
}

/// <summary>
/// What the player chose in the pause dialog.
/// </summary>
public enum DrillPauseDecision
{
    PlayNextHand,
    EndSession,
    ReviewHands,
    SitOut
}
