namespace Belrirel.Ui.Features.Drills;

/// <summary>What the player chose in the decision detail dialog; closing it any other way gives Close.</summary>
public enum DrillDecisionDetailAction
{
    Close,
    ViewFullBreakdown,
}
