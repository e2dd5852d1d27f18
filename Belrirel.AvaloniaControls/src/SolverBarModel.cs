using System.Collections.Generic;
using System.Linq;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Drills;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// One action of the solver's strategy: its label, colour (hex), how often the solver plays it
/// (0–1) and whether it is the action the player chose.
/// </summary>
public sealed record SolverBarSegment(string Label, string Color, float Frequency, bool IsChosen);

/// <summary>
/// The solver's strategy at one decision, as drawn by <see cref="SolverBar"/> and listed by
/// <see cref="SolverLegend"/>.
/// </summary>
public sealed record SolverBarModel(IReadOnlyList<SolverBarSegment> Segments);

public static class SolverBarFactory
{
    /// <summary>
    /// The bar for a hero strategy, with the option whose node is chosenNodeId marked as chosen;
    /// null when there is no strategy to show.
    /// </summary>
    public static SolverBarModel? Create(IReadOnlyList<DrillHeroStrategyOption>? strategy, string? chosenNodeId)
    {
        if (strategy == null || strategy.Count == 0) return null;
        return new SolverBarModel(strategy
            .Select(s => new SolverBarSegment(
                s.Option.Text,
                PokerActionStyler.GetActionColor(s.Option.ActionType, s.Option.BetSizeIndex, s.Option.IsAllin),
                s.Frequency,
                chosenNodeId != null && s.Option.NodeId == chosenNodeId))
            .ToList());
    }
}
