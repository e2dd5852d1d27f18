using System.Collections.Generic;
using System.Linq;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Shared.Utilities;
using Poker;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>
/// A range as the solver reads one: a weight for each of the 169 hands, in combo-group
/// order. <see cref="ToText"/> and <see cref="TryParse"/> convert it to and from
/// Flopzilla-dialect range text.
/// </summary>
public static class SolverRange
{
    /// <summary>Every hand out of range.</summary>
    public static IReadOnlyList<double> Empty { get; } = new double[169];

    /// <summary>
    /// StrengthRanks[i] is the place of the i-th combo group in HandOrder, so it maps group order
    /// to strength order.
    /// </summary>
    private static readonly int[] StrengthRanks = PokerHelper.ComboGroupOrder
        .Select(hand => PreflopHandSelectorBase.HandOrder.IndexOf(hand))
        .ToArray();

    /// <summary>
    /// The hands ranked from one strength up to, but not including, another, each
    /// carrying the weight.
    /// </summary>
    public static IReadOnlyList<double> Strongest(int from, int to, double weight)
    {
        // The range is half-open: Strongest(0, 10, 1) weights the ten hands ranked 0 to 9.
        var weights = new double[StrengthRanks.Length];
        for (var i = 0; i < weights.Length; i++)
            weights[i] = StrengthRanks[i] >= from && StrengthRanks[i] < to ? weight : 0;
        return weights;
    }

    /// <summary>
    /// The span of strengths a range puts weight on, or (0, 0) for an empty one.
    /// </summary>
    public static (int From, int To) StrengthSpan(IReadOnlyList<double> weights)
    {
        var from = int.MaxValue;
        var to = 0;
        for (var i = 0; i < StrengthRanks.Length; i++)
        {
            // Zero and negative weights both count as out of range.
            if (weights[i] <= 0) continue;
            from = System.Math.Min(from, StrengthRanks[i]);
            // To is exclusive: weight only on ranks 3 and 7 gives (3, 8).
            to = System.Math.Max(to, StrengthRanks[i] + 1);
        }
        // Left at 0, to means no hand had weight, and from would still be int.MaxValue.
        return to == 0 ? (0, 0) : (from, to);
    }

    /// <summary>
    /// The range as Flopzilla-dialect text.
    /// </summary>
    public static string ToText(IReadOnlyList<double> weights)
    {
        var comboWeights = new Dictionary<string, float>();
        foreach (var (hand, i) in PokerHelper.ComboGroupOrder.Select((hand, i) => (hand, i)))
            foreach (var combo in PokerHelper.GetCombosFromComboGroup(hand))
                comboWeights[combo] = (float)weights[i];
        return RangeFormatter.ToGtoPlusFlopzillaFormat(comboWeights);
    }

    /// <summary>
    /// Reads Flopzilla-dialect range text into the 169 weights. False when the text
    /// does not parse.
    /// </summary>
    public static bool TryParse(string? text, out IReadOnlyList<double> weights)
    {
        weights = Empty;
        // On failure the out value stays Empty.
        if (!RangeParser.TryParse(text, out var comboWeights)) return false;
        weights = PokerHelper
            .ConvertComboRangeToComboGroupRange(PokerHelper.HandOrder.Select(c => comboWeights[c]).ToList())
            .Select(w => System.Math.Round((double)w, 5))
            .ToList();
        return true;
    }

    /// <summary>The number of two-card combos a range puts weight on.</summary>
    public static double Combos(IReadOnlyList<double> weights) =>
        PokerHelper.ComboGroupOrder
            .Select((group, i) => weights[i] * PokerHelper.GetCombosFromComboGroup(group).Count)
            .Sum();

    /// <summary>The share of the 1,326 combos a range puts weight on.</summary>
    public static double Percent(IReadOnlyList<double> weights) => Combos(weights) / (52 * 51 / 2.0) * 100;

    /// <summary>
    /// The hands a range puts weight on.
    /// </summary>
    public static List<string> Hands(IReadOnlyList<double> weights) =>
        PokerHelper.ComboGroupOrder.Where((_, i) => weights[i] > 0).ToList();

    /// <summary>
    /// Whether a range puts weight on any combo that shares no card with the board.
    /// </summary>
    public static bool HasLiveCombo(IReadOnlyList<double> weights, string board)
    {
        var boardCards = PokerHelper.GetCardsFromString(board).ToList();
        return Hands(weights)
            .SelectMany(PokerHelper.GetCombosFromComboGroup)
            .Any(combo => !boardCards.Any(combo.Contains));
    }
}
