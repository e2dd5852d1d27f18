/*
 * Builds a display name for a drill by joining up to four parts with " · ": stack depth, pack,
 * seats and starting action. The seat part is left out when no hero position is set, so names have
 * three or four parts.
 */
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.SimPicker;
using Poker.Enums;
using Belrirel.Core.Drills;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public static class DrillNameSuggester
{
    /// <summary>
    /// Example: BiggestStack 12.345 formats as "12.35bb" and 100 as "100bb", because the "0.##"
    /// format rounds to two decimals and drops trailing zeros.
    /// </summary>
    public static string Suggest(SimLibrary library, PokerSim pokerSim, DrillConfiguration config, string startingAction)
    {
        var parts = new List<string>
        {
            $"{pokerSim.BiggestStack:0.##}bb",
            DescribePack(library)
        };

        var seats = DescribeSeats(config);
        if (seats != null) parts.Add(seats);

        parts.Add(DescribeAction(config, startingAction));

        return string.Join(" · ", parts);
    }

    private static string DescribePack(SimLibrary library)
    {
        var title = PackLabels.Title(library);
        var variant = PackLabels.Variant(library);

        // A blank or whitespace variant adds nothing, so the title stands alone.
        if (string.IsNullOrWhiteSpace(variant)) return title;

        // When the variant already contains the title, ignoring case, the variant is used alone to
        // avoid repeating it. For example, title "Cash" and variant "cash 6max" give "cash 6max",
        // while variant "6max" gives "Cash 6max".
        return variant.Contains(title, StringComparison.OrdinalIgnoreCase)
            ? variant
            : $"{title} {variant}";
    }

    private static string? DescribeSeats(DrillConfiguration config)
    {
        // A villain with no hero falls to the default arm, so it yields null and no seat part.
        return (config.HeroPosition, config.VillainPosition) switch
        {
            (not null, not null) => $"{config.HeroPosition!.Value} vs {config.VillainPosition!.Value}",
            (not null, null) => config.HeroPosition!.Value.ToString(),
            _ => null,
        };
    }

    private static string DescribeAction(DrillConfiguration config, string startingAction)
    {
        // For "Custom", the street is chosen from ForcedNodeId, checked in the order RIVER, TURN,
        // FLOP, with preflop as the fallback. A null or "Any" action falls back to the configured
        // preflop/postflop choice, and any other action string is used unchanged.
        return startingAction switch
        {
            "Custom" => config.ForcedNodeId.Contains("RIVER") ? "Custom river"
                  : config.ForcedNodeId.Contains("TURN") ? "Custom turn"
                  : config.ForcedNodeId.Contains("FLOP") ? "Custom flop"
                  : "Custom preflop",
            "Any" or null => config.PreflopOrPostflop == PreflopOrPostflop.Postflop ? "Postflop" : "Preflop",
            _ => startingAction
        };
    }
}
