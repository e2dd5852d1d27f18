namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>
/// Visual state of a stepper pill, grounded in the validation rules rather than a button-click.
/// </summary>
public enum WizardStepStatus
{
    Current,  // the step the user is on
    Done,     // visited, and every rule for it passes
    Todo,     // visited (or visitable now), with at least one failing rule
    Locked    // not yet reachable - a step is only reachable once its prerequisites pass
}
