using System.Globalization;
using Poker;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>
/// Writes combo weights as GTO+/Flopzilla range text, the dialect <c>RangeParser</c> reads: full-weight hands
/// plain, others as <c>hand:weight</c>, separated by commas. A hand whose combos all carry one weight is written
/// as its group (<c>AKs</c>), otherwise combo by combo (<c>AhKh</c>); combos at zero are left out.
/// </summary>
public static class RangeFormatter
{
    public static string ToGtoPlusFlopzillaFormat(IReadOnlyDictionary<string, float> comboWeights)
    {
        var tokens = new List<string>();
        foreach (var group in PokerHelper.ComboGroupOrder)
        {
            var combos = PokerHelper.GetCombosFromComboGroup(group);
            var weights = combos.Select(combo => comboWeights.GetValueOrDefault(combo)).ToList();
            if (weights.All(weight => weight == weights[0]))
            {
                AddToken(tokens, group, weights[0]);
                continue;
            }

            for (var i = 0; i < combos.Count; i++)
                AddToken(tokens, combos[i], weights[i]);
        }

        return string.Join(",", tokens);
    }

    private static void AddToken(List<string> tokens, string hand, float weight)
    {
        if (weight <= 0)
            return;

        tokens.Add(weight >= 1 ? hand : $"{hand}:{Math.Round(weight, 4).ToString(CultureInfo.InvariantCulture)}");
    }
}
