/*
 * Immutable record pairing the user's action with the solver's action, along with accuracy, EV
 * difference and rating values.
 */
using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using Belrirel.Core.Scoring;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Strategy defaults to null when it is omitted, and record equality compares every member by
/// value.
/// </summary>
public record LastActionResult(
    string YourAction,
    string YourActionColor,
    decimal YourActionFrequency,
    string SolverAction,

    string SolverActionColor,
    decimal Accuracy,
	
    int RandomNumber,
    decimal EvDiff,
    DecisionRating DecisionRating,
    SolverBarModel? Strategy = null);
