using System.Collections.Generic;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>Pot and spr for one postflop street, as the action-tree dialog's breadcrumb shows it.</summary>
public sealed class BoardStreetSummary
{
    /// <summary>e.g. "Flop".</summary>
    public required string Label { get; init; }

    /// <summary>The street's arrival pot, rounded for display.</summary>
    public required string Pot { get; init; }

    /// <summary>The street's starting stack-to-pot ratio, rounded for display.</summary>
    public required string Spr { get; init; }

    /// <summary>
    /// Maps the navigation bar's street summaries (a street without nodes or without a positive pot hasn't been
    /// reached, per <see cref="NodeNavigationModel"/>) to the dialog's display model, skipping unreached streets.
    /// </summary>
    public static IReadOnlyList<BoardStreetSummary> FromNavigation(NodeNavigationModel navigation)
    {
        List<BoardStreetSummary> streets = [];
        Add("Flop", navigation.FlopNodes.Count > 0, navigation.FlopPotSize, navigation.FlopSpr);
        Add("Turn", navigation.TurnNodes.Count > 0, navigation.TurnPotSize, navigation.TurnSpr);
        Add("River", navigation.RiverNodes.Count > 0, navigation.RiverPotSize, navigation.RiverSpr);
        return streets;

        void Add(string label, bool isReached, float? pot, double spr)
        {
            // The pattern also rejects a null pot, so a street with nodes but no pot is still
            // skipped.
            if (!isReached || pot is not > 0)
                return;

            // Rounds to at most two decimals using the current culture: 12.345 becomes "12.35" and
            // 6.0 becomes "6".
            streets.Add(new BoardStreetSummary { Label = label, Pot = $"{pot:0.##}", Spr = $"{spr:0.##}" });
        }
    }
}
