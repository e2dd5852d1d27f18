namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>The custom drill wizard's steps, in order; the summary's Edit buttons name one of them.</summary>
public sealed class CustomDrillSteps
{
    public DrillWizardStep Pack { get; } = new() { Label = "1", Title = "Pack" };
    public DrillWizardStep Scenario { get; } = new() { Label = "2", Title = "Scenario" };
    public DrillWizardStep Filters { get; } = new() { Label = "3", Title = "Filters & settings" };
    public DrillWizardStep Summary { get; } = new() { Label = "4", Title = "Summary" };

    public IReadOnlyList<DrillWizardStep> All => [Pack, Scenario, Filters, Summary];
}
