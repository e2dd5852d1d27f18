namespace Belrirel.Ui.Features.Drills;

/// <summary>Where the drill table's session stands.</summary>
public enum DrillSessionState
{
    Playing,
    ShowingSummary,
    ReviewingHandInMobile,
    Completed,
}
