/*
 * Turns range text into a weight for every combo in PokerHelper.HandOrder. TryTokens first splits
 * the text into tokens, where hands inside a "[n]...[/n]" block get weight n/100 and all other
 * hands get weight 1. If there is exactly one numeric token per combo, the tokens are read by
 * position as a flat weight list. Otherwise each token is read as a combo, hand group, dash run or
 * plus range, with an optional ":weight" suffix, and a later token overwrites an earlier one. One
 * bad token fails the whole parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Poker;

namespace Belrirel.Ui.Shared.Utilities;

public static partial class RangeParser
{
    private const string RankOrder = "AKQJT98765432";
    private static readonly List<string> AllCombos = PokerHelper.HandOrder.ToList();
    private static readonly HashSet<string> ComboSet = new(AllCombos);

    public static bool TryParse(string? text, out Dictionary<string, float> comboWeights)
    {
        // Every combo starts at 0, so callers get a full table even when parsing fails, and combos
        // the text never names stay at 0.
        comboWeights = AllCombos.ToDictionary(combo => combo, _ => 0f);
        if (string.IsNullOrWhiteSpace(text)) return false;

        Dictionary<string, float> parsed = new();
        if (!TryTokens(text, out var tokens)) return false;
        if (TryPioWeights(tokens, out var weights))
        {
            foreach (var (combo, weight) in AllCombos.Zip(weights))
            {
                parsed[combo] = weight;
            }
        }
        else
        {
            foreach (var (token, weight) in tokens)
            {
                if (!TryApply(token, weight, parsed)) return false;
            }
        }

        // Text made only of separators yields no combos and counts as a failure.
        if (parsed.Count == 0) return false;
        foreach (var (combo, weight) in parsed) comboWeights[combo] = weight;
        return true;
    }

    private static bool TryPioWeights(List<(string Token, float Weight)> tokens, out float[] weights)
    {
        weights = new float[AllCombos.Count];
        // The positional form needs exactly one token per combo, in HandOrder order; any other
        // count falls back to hand syntax.
        if (tokens.Count != weights.Length) return false;
        for (var i = 0; i < weights.Length; i++)
        {
            if (!TryWeight(tokens[i].Token, out weights[i])) return false;
        }

        return true;
    }

    private static bool TryTokens(string text, out List<(string Token, float Weight)> tokens)
    {
        tokens = [];
        var scanned = 0;
        foreach (Match block in WeightBlock().Matches(text))
        {
            // The tag number is a percent from 0 to 100, so "[50]AK[/50]" gives each hand in the
            // block weight 0.5.
            if (!TryPercent(block.Groups["weight"].Value, out var blockWeight)) return false;
            // Text between the previous block and this one is outside any block, so it gets full
            // weight.
            tokens.AddRange(Split(text[scanned..block.Index], 1));
            tokens.AddRange(Split(block.Groups["hands"].Value, blockWeight / 100f));
            scanned = block.Index + block.Length;
        }

        tokens.AddRange(Split(text[scanned..], 1));
        return true;
    }

    private static IEnumerable<(string Token, float Weight)> Split(string text, float weight)
    {
        return text.Split([',', ' ', '\t', '\r', '\n', ';'], StringSplitOptions.RemoveEmptyEntries)
            .Select(token => (token, weight));
    }

    private static bool TryApply(string token, float blockWeight, Dictionary<string, float> parsed)
    {
        var weight = blockWeight;
        var hands = token;
        var colon = token.IndexOf(':');
        if (colon >= 0)
        {
            if (!TryWeight(token[(colon + 1)..], out weight)) return false;
            hands = token[..colon];
        }

        if (!TryCombos(hands, out var combos)) return false;
        foreach (var combo in combos)
        {
            parsed[combo] = weight;
        }

        return true;
    }

    private static bool TryWeight(string text, out float weight)
    {
        weight = 0;
        if (!TryPercent(text, out var value)) return false;
        // Values above 1 are read as percents and values up to 1 as fractions: "75" and "0.75"
        // both give 0.75, while "1" gives full weight.
        weight = value > 1 ? value / 100f : value;
        return true;
    }

    private static bool TryPercent(string text, out float value)
    {
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return false;
        // The range check also rejects NaN, because both comparisons are false for it.
        return value is >= 0 and <= 100;
    }

    private static bool TryCombos(string hands, out List<string> combos)
    {
        combos = [];
        if (hands.EndsWith('+'))
        {
            // A null end tells TryAddRun to extend the run upward from the given hand.
            return TryGroups(hands[..^1], out var from) && TryAddRun(from, null, combos);
        }

        var dash = hands.IndexOf('-');
        // A dash at index 0 is not a range, so "-AK" falls through and fails as a group.
        if (dash > 0)
        {
            return TryGroups(hands[..dash], out var from) &&
                   TryGroups(hands[(dash + 1)..], out var to) &&
                   TryAddRun(from, to, combos);
        }

        // An exact four-character combo is tried before groups.
        if (TryCombo(hands, out var combo))
        {
            combos.Add(combo);
            return true;
        }

        if (!TryGroups(hands, out var groups)) return false;
        combos.AddRange(groups.SelectMany(PokerHelper.GetCombosFromComboGroup));
        return true;
    }

    private static bool TryGroups(string text, out List<string> groups)
    {
        groups = [];
        if (text.Length is < 2 or > 3) return false;

        var first = char.ToUpperInvariant(text[0]);
        var second = char.ToUpperInvariant(text[1]);
        if (!RankOrder.Contains(first) || !RankOrder.Contains(second)) return false;
        // Ranks are sorted high-first, so "KA" and "AK" name the same group.
        if (RankOrder.IndexOf(first) > RankOrder.IndexOf(second)) (first, second) = (second, first);

        if (first == second)
        {
            // A pair cannot carry an s or o suffix.
            if (text.Length == 3) return false;
            groups.Add($"{first}{second}");
            return true;
        }

        if (text.Length == 2)
        {
            groups.Add($"{first}{second}s");
            groups.Add($"{first}{second}o");
            return true;
        }

        var suited = char.ToLowerInvariant(text[2]);
        if (suited is not ('o' or 's')) return false;
        groups.Add($"{first}{second}{suited}");
        return true;
    }

    private static bool TryAddRun(List<string> from, List<string>? to, List<string> combos)
    {
        if (to is not null && to.Count != from.Count) return false;

        for (var i = 0; i < from.Count; i++)
        {
            var start = from[i];
            var end = to?[i];
            var pair = start[0] == start[1];
            var suffix = pair ? "" : start[2..];
            // Both ends must share a suffix, and a non-pair run must keep the same top card:
            // "A5s-A2s" is valid, but "A5s-K2s" is not.
            if (end is not null && (end[2..] != suffix || (!pair && end[0] != start[0]))) return false;

            var startRank = RankOrder.IndexOf(start[1]);
            // With "+", pairs run up to AA, so "88+" gives 88 to AA. Non-pairs stop one rank below
            // the top card, so for "K9s+" the indexes go from 2 (Q) to 5 (9), giving KQs down to
            // K9s.
            var endRank = end is null
                ? pair ? 0 : RankOrder.IndexOf(start[0]) + 1
                : RankOrder.IndexOf(end[1]);
            // The ends can be given in either order.
            var (low, high) = startRank <= endRank ? (startRank, endRank) : (endRank, startRank);
            for (var rank = low; rank <= high; rank++)
            {
                var group = pair
                    ? $"{RankOrder[rank]}{RankOrder[rank]}"
                    : $"{start[0]}{RankOrder[rank]}{suffix}";
                combos.AddRange(PokerHelper.GetCombosFromComboGroup(group));
            }
        }

        return true;
    }

    private static bool TryCombo(string text, out string combo)
    {
        combo = "";
        if (text.Length != 4) return false;

        var first = $"{char.ToUpperInvariant(text[0])}{char.ToLowerInvariant(text[1])}";
        var second = $"{char.ToUpperInvariant(text[2])}{char.ToLowerInvariant(text[3])}";
        // The cards are tried in the given order, then swapped. Parsing fails if neither spelling
        // is a known combo.
        combo = ComboSet.Contains(first + second) ? first + second : second + first;
        return ComboSet.Contains(combo);
    }

    /// <summary>
    /// The backreference requires the closing tag to repeat the opening number text exactly. The
    /// lazy match ends each block at its first matching close tag.
    /// </summary>
    [GeneratedRegex(@"\[(?<weight>\d+(?:\.\d+)?)\](?<hands>.*?)\[/\k<weight>\]", RegexOptions.Singleline)]
    private static partial Regex WeightBlock();
}
