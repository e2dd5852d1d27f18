using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>One step of a preflop action line, eg "UTG raises 3.5bb →".</summary>
public sealed class ActionTreeStep
{
    /// <summary>e.g. "UTG raises 3.5bb".</summary>
    public required string Text { get; init; }

    /// <summary>Separator joining the next step - "→" between steps, empty after the last.</summary>
    public string Separator { get; set; } = " → ";

    /// <summary>True when this step is a fold.</summary>
    public required bool IsFold { get; init; }

    /// <summary>Describes an action as a verb phrase (folds, checks, calls, or the sized action text).</summary>
    public static string Describe(ActionType action, string sizedText) => action switch
    {
        ActionType.Fold => "folds",
        ActionType.Check => "checks",
        ActionType.Call => "calls",
        _ => sizedText.ToLowerInvariant(),
    };
}
