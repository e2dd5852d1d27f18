namespace Belrirel.Ui.Features.Drills;

/// <summary>The drill summary dialog's answer; Close is also what a cancelled dialog yields.</summary>
public enum DrillSummaryResponse
{
    Close,
    PlayAgain,
    ReviewHandInMobile,
}
