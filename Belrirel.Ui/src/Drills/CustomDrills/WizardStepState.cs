namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>Where a step of the custom drill wizard stands.</summary>
public enum WizardStepState
{
    Upcoming,
    Current,
    Done
}
