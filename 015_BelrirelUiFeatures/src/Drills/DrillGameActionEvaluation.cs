namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Every property is required and init-only, so each instance is fixed once built.
/// </summary>
public class DrillGameActionEvaluation
{
    public required string ChosenActionLabel { get; init; }
    public required string ChosenActionColor { get; init; }
    public required decimal ChosenActionFrequency { get; init; }

    public required string SolverActionLabel { get; init; }
    public required string SolverActionColor { get; init; }
    public required decimal Accuracy { get; init; }

    public required decimal EvBbDiff { get; init; }
}
