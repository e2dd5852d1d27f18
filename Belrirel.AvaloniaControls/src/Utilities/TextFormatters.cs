/*
 * Turns numbers and enums into display strings: EV losses, chip amounts with k and M suffixes,
 * action labels sized in percent of pot, chips or big blinds, rake names, stack lists and straddle
 * types. FormatEvLost builds on FormatEvLossAbsolute. The PlayerAction overload of FormatAction
 * unpacks the action into the primitive overload. Numeric formatting and parsing follow the
 * current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using BetSizeDisplayMode = Belrirel.Core.Shared.BetSizeDisplayMode;
using Poker;
using Poker.Enums;

namespace Belrirel.AvaloniaControls.Utilities;

public static partial class TextFormatters
{
    /// <summary>
    /// Formatiert einen EV-Verlust über <see cref="FormatEvLossAbsolute{T}"/> und stellt ein
    /// Unicode-Minus (−, U+2212) voran, sobald das Ergebnis eine Ziffer ungleich 0 enthält.
    /// </summary>
    public static string FormatEvLost<T>(T evLost, int maxDecimals, bool trimZeros = true) where T : IFloatingPoint<T>
    {
        // The check runs on the rounded text, so a tiny loss such as 0.004 with two decimals
        // prints as "0" with no minus, while 1.5 prints as "−1.5".
        var formatted = FormatEvLossAbsolute(evLost, maxDecimals, trimZeros);
        return formatted.All(c => !char.IsDigit(c) || c == '0') ? formatted : "−" + formatted;
    }

    /// <summary>
    /// Der Betrag eines EV-Verlusts ohne Vorzeichen, mit höchstens <paramref name="maxDecimals"/>
    /// Nachkommastellen; mit <paramref name="trimZeros"/> entfallen Nullen am Ende.
    /// </summary>
    public static string FormatEvLossAbsolute<T>(T evLoss, int maxDecimals, bool trimZeros = true) where T : IFloatingPoint<T>
    {
        // Abs discards the sign of the input, so a gain and a loss of the same size format alike.
        var value = double.CreateChecked(T.Abs(evLoss));
        // With 2 decimals, 1.5 gives "1.5" when trimming (format "0.##") and "1.50" without it
        // ("F2"). A maxDecimals of zero or less rounds to a whole number.
        var format = maxDecimals <= 0 ? "0" : trimZeros ? "0." + new string('#', maxDecimals) : "F" + maxDecimals;
        return value.ToString(format);
    }

    // Stufenformate für Chip-Beträge; das erste passende wird verwendet.
    private static readonly (float AmountDivisor, string Format, string Suffix)[] ChipAmountTiers =
    {
        (1f, "0.##", ""),
        (1f, "0.#", ""),
        (1f, "0", ""),
        (1f * 1000, "0.#", "k"),
        (1f * 1000, "0", "k"),
        (1f * 1000f * 1000, "0.#", "M"),
        (1f * 1000f * 1000, "0", "M"),
    };

    public static string FormatChipAmount(float amount)
    {
        // Each tier is tried in order, and the first text of at most four characters whose value
        // is below 1000 wins. Example: 1234.5 fails as "1234.5" and as "1235" (not below 1000),
        // then gives "1.2k". Another: 12.345 fails as "12.35" (five characters), then gives
        // "12.3".
        foreach (var (divisor, stringFloat, suffix) in ChipAmountTiers)
        {
            var score = (amount / divisor).ToString(stringFloat);
            if (score.Length <= 4 && double.Parse(score) < 1000)
            {
                return score + suffix;
            }
        }

        // This is reached only when even whole millions fail a tier, e.g. 2,000,000,000 gives
        // "2000M".
        return (amount / 1000000f).ToString("0") + "M";
    }
    
    /// <summary>
    /// Only Bet and Raise become "All-in". An all-in Call keeps its own name.
    /// </summary>
    public static string FormatActionName(ActionType actionType, bool isAllIn)
    {
        return (actionType, isAllIn) switch
        {
            (ActionType.Bet or ActionType.Raise, true) => "All-in",
            _ => actionType.ToString()
        };
    }

    public static string FormatAction(
                ActionType actionType,
                bool isAllIn,
                float amountInChips,
                float bbInChips,
                float percentOfPot,
                Street street,
                BetSizeDisplayMode betSizeDisplayMode)
    {
       
        // Every action type whose numeric value is below Bet's is shown by name alone, with no
        // size.
        if ((int)actionType < (int)ActionType.Bet)
        {
            return actionType.ToString();
        }

        var actionName = FormatActionName(actionType, isAllIn);
        // Percent of pot applies only from the flop on. A preflop action in this mode falls
        // through to big blinds. P0 multiplies by 100, so 0.75 shows as 75 percent.
        if (betSizeDisplayMode == BetSizeDisplayMode.PercentOfPot && street >= Street.Flop)
        {
            return $"{actionName} {percentOfPot:P0}";
        }
        if (betSizeDisplayMode == BetSizeDisplayMode.Chips)
        {
            return $"{actionName} {amountInChips:0.##}";
        }
        // This covers every remaining mode. If bbInChips is zero or less, the raw chip amount is
        // shown, e.g. 250 chips at 100 per big blind gives "2.5", but with 0 it gives "250".
        var bet = bbInChips > 0 ? amountInChips/ bbInChips : amountInChips;
        return $"{actionName} {bet:0.##}";
    }
    public static string FormatAction(
        PlayerAction action,
        Street street,
        BetSizeDisplayMode betSizeDisplayMode)
    { 
        return FormatAction(action.Type, action.IsAllin, action.Amount, action.BbInChips, action.PercentOfPot, street, betSizeDisplayMode);
    }

    public static string FormatRakeName(string rakeName)
    {
        // Example: "5%" parses to 5 and becomes "0.05%". A name that is not a number followed by %
        // is returned unchanged.
        if (rakeName.EndsWith("%") && double.TryParse(rakeName.TrimEnd('%'), out var number))
        {
            return $"{number / 100d}%";
        }
        return rakeName;
    }

    public static string FormatStacks(IList<float> startingStacksInBb)
    {
        // Equal stacks collapse to one value, such as "100". Mixed stacks join as "100-50-100". An
        // empty list yields an empty string.
        if (startingStacksInBb.Distinct().Count() == 1)
        {
            return $"{startingStacksInBb[0]}";
        }

        return string.Join('-', startingStacksInBb);
    }

    public static string FormatStraddleType(StraddleType straddleType)
    {
        // An enum value outside the four named cases throws ArgumentOutOfRangeException.
        return  straddleType switch
        {
            StraddleType.None => "None",
            StraddleType.Single => "Single",
            StraddleType.Double => "Double",
            StraddleType.Button => "Button",
            _ => throw new ArgumentOutOfRangeException(nameof(straddleType), straddleType, null)
        };
    }
}
