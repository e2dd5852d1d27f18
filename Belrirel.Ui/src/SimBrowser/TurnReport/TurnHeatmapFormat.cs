using System;
using System.Globalization;
using System.Linq;
using Avalonia.Media;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Ui.Features.Reports;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using Poker.Enums;
using Belrirel.Core.Shared;
using Poker;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
///     Text and brushes for the turn report: action labels in the user's bet-size units, the cell values,
///     and the card, made-hand, and draw names that print out instead of a code like <c>4d</c>.
/// </summary>
public static class TurnHeatmapFormat
{
    /// <summary>The user's matrix text color, or black when the setting does not parse.</summary>
    public static IBrush MatrixTextBrush =>
        Color.TryParse(UserConfig.Settings.Colors.MatrixColorText, out var parsed) ? new SolidColorBrush(parsed).ToImmutable() : Brushes.Black;

    /// <summary>
    ///     The cell's action label, the amount in the user's bet-size units, formatted as a post-flop action.
    /// </summary>
    public static string ActionLabel(TurnReportAction action, float bbInChips, BetSizeDisplayMode mode) =>
        TextFormatters.FormatAction(
            new PlayerAction(
                TurnHeatmapModelBuilder.ToActionType(action.ActionType),
                action.AmountChips,
                bbInChips > 0 ? bbInChips : action.AmountBb > 0 ? action.AmountChips / action.AmountBb : 0,
                action.PercentOfPot,
                action.IsAllIn),
            Street.Flop,
            mode);

    /// <summary>
    ///     The cell's value: equity as a percent through the report's own formatter, any other metric as a
    ///     number with one decimal.
    /// </summary>
    public static string CellValue(double value, TurnHeatmapMetric metric) =>
        metric is not TurnHeatmapMetric.Equity
            ? Trim(value.ToString("0.0", CultureInfo.InvariantCulture))
            : ReportFormat.Percent(value);

    /// <summary>The tooltip's EV, with at most two decimals and no negative zero.</summary>
    public static string Ev(double value) => Trim(value.ToString("0.##", CultureInfo.InvariantCulture));

    /// <summary>A combo count with at most one decimal; a count that is not finite prints as zero.</summary>
    public static string Combos(double value) => !double.IsFinite(value) ? "0" : value.ToString("0.#", CultureInfo.InvariantCulture);

    /// <summary>A card's name instead of its two characters: <c>4d</c> is four of diamonds.</summary>
    public static string CardName(string card)
    {
        // The card needs at least two characters. Any rank character not listed here, including a
        // lowercase one, reads as Two.
        var rank = card[0] switch
        {
            'A' => "Ace",
            'K' => "King",
            'Q' => "Queen",
            'J' => "Jack",
            'T' => "Ten",
            '9' => "Nine",
            '8' => "Eight",
            '7' => "Seven",
            '6' => "Six",
            '5' => "Five",
            '4' => "Four",
            '3' => "Three",
            _ => "Two",
        };
        // Any suit character other than h, d or s reads as clubs, and suits match only in
        // lowercase.
        var suit = card[1] switch
        {
            'h' => "hearts",
            'd' => "diamonds",
            's' => "spades",
            _ => "clubs",
        };
        return rank + " of " + suit;
    }

    /// <summary>A card's rank with a glyph for the suit, for a line that is short on room.</summary>
    public static string CardIndex(string card) => $"{card[0]}{card[1] switch { 'h' => '♥', 'd' => '♦', 's' => '♠', _ => '♣' }}";

    /// <summary>A made class spoken out.</summary>
    public static string MadeLabel(TurnReportMadeClass made) => made switch
    {
        TurnReportMadeClass.Nothing => "nothing",
        TurnReportMadeClass.KingHigh => "king high",
        TurnReportMadeClass.AceHigh => "ace high",
        TurnReportMadeClass.LowPair => "low pair",
        TurnReportMadeClass.ThirdPair => "3rd pair",
        TurnReportMadeClass.SecondPair => "2nd pair",
        TurnReportMadeClass.UnderPair => "under pair",
        TurnReportMadeClass.TopPair => "top pair",
        TurnReportMadeClass.OverPair => "over pair",
        TurnReportMadeClass.TwoPair => "two pair",
        TurnReportMadeClass.Trips => "trips",
        TurnReportMadeClass.Set => "set",
        TurnReportMadeClass.Straight => "straight",
        TurnReportMadeClass.Flush => "flush",
        TurnReportMadeClass.FullHouse => "full house",
        TurnReportMadeClass.Quads => "quads",
        _ => "straight flush",
    };

    /// <summary>A draw class spoken out.</summary>
    public static string DrawLabel(TurnReportDrawClass draw) => draw switch
    {
        TurnReportDrawClass.NotInRange => "not in range",
        TurnReportDrawClass.NoDraw => "no draw",
        TurnReportDrawClass.StraightDraw4Outs => "SD 4 outs",
        TurnReportDrawClass.StraightDraw8Outs => "SD 8 outs",
        TurnReportDrawClass.FlushDraw => "flush draw",
        _ => "combo draw",
    };

    /// <summary>
    ///     A filter's caption for a cell's detail sentence, in the shape the filter has: <c>Top pair with combo
    ///     draw, every turn card</c> in the with mode, and <c>Top pair or flush draw, every turn card</c>
    ///     otherwise.
    /// </summary>
    public static string FilterCaption(TurnHandClassFilter filter)
    {
        // Order sorts by enum value, so the caption lists classes in declaration order whatever
        // order they were picked in. An empty set joins to an empty string.
        var made = string.Join(" or ", filter.Made.Order().Select(MadeLabel));
        var draw = string.Join(" or ", filter.Draw.Order().Select(DrawLabel));
        // The mode's word goes in only when both sides have classes. With one side empty, the
        // other stands alone.
        var classes = made.Length > 0 && draw.Length > 0
            ? $"{made} {(filter.Mode == HandFilterMode.And ? "with" : "or")} {draw}"
            : made.Length > 0 ? made : draw;
        // With no class picked the caption is empty, not a bare ", every turn card".
        return classes.Length == 0 ? "" : $"{char.ToUpperInvariant(classes[0])}{classes[1..]}, every turn card";
    }

    /// <summary>
    /// Drops the sign from a value that rounds to zero. For example, -0.001 formats as "-0" under
    /// "0.##" and prints "0", and "-0.0" prints "0.0". Any other digit keeps the minus, as in
    /// "-0.5".
    /// </summary>
    private static string Trim(string text) => text.StartsWith('-') && text.Trim('-', '0', '.').Length == 0 ? text[1..] : text;
}
