/*
 * Immutable record comparing the player's last hand action with the solver's, with accuracy
 * figures.
 */
namespace Belrirel.Ui.Features.Drills;

public record LastHandResult(
    string YourAction,
    string YourActionColor,
    decimal YourActionFrequency,
    string SolverAction,
    string SolverActionColor,
    bool IsYourActionIncorrect,
    decimal Accuracy,
    int RandomNumber,
    decimal EvDiff
);
