using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Avalonia.Media;

using Belrirel.Api.Contracts.Reports.Models;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Ui.Shared.UserConfiguration.Options;

using Poker.Enums;
using Belrirel.Core.Shared;

namespace Belrirel.Ui.Features.Reports.Table
{
    /// <summary>
    /// Turns a report line into its actions: folds first, then checks and calls, then
    /// wagers by size. Wagers are labelled against the pot as it stood before they fell,
    /// and checks and calls carry no size.
    /// </summary>
    public static class ReportActions
    {
        public static IReadOnlyList<ReportAction> ForLine(ReportLine line, int chipsPerBigBlind = 100, int allInChips = 0, BetSizeDisplayMode betSizeDisplayMode = BetSizeDisplayMode.PercentOfPot)
        {
            bool facingBet = FacesABet(line.Key);
            var sizing = new Sizing(chipsPerBigBlind, allInChips, line.PotChips, line.Key, betSizeDisplayMode);

            // The index is taken before sorting, so DataIndex still points at the action's place
            // in the report data. OrderBy is stable, so actions with equal kind and size keep
            // their report order. Folds, checks and calls all have size 0 and stay in report order
            // within their kind.
            var ordered = line.Actions
                .Select((action, index) => Parse(action.Token, index, facingBet, sizing))
                .OrderBy(action => action.Kind)
                .ThenBy(action => action.Size)
                .ToList();

            // Counts the wagers already placed in sorted order, so the smallest wager is coloured
            // with 0, the next with 1, and so on.
            int raises = 0;

            var items = new List<ReportAction>(ordered.Count);
            foreach (var action in ordered)
            {
                bool isAllIn = IsAllIn(action.Size, allInChips);
                var colour = Color.Parse(PokerActionStyler.GetActionColor(action.Type, raises, isAllIn));
                items.Add(new ReportAction(action.DataIndex, action.Label, colour, action.Type, action.Size, isAllIn));

                // Only bets and raises advance the count. Folds, checks and calls never do.
                if (action.Type is ActionType.Bet or ActionType.Raise)
                {
                    raises++;
                }
            }

            return items;
        }

        /// <summary>
        /// Whether the last token of the line is a bet or a raise.
        /// </summary>
        public static bool FacesABet(string lineKey)
        {
            int last = lineKey.LastIndexOf(Separator);
            // A key with no separator, or one ending in a separator, has no last token and so
            // faces nothing.
            if (last < 0 || last == lineKey.Length - 1)
            {
                return false;
            }

            string token = lineKey[(last + 1)..];
            return token.Length > 0 && token[0] is Bet or Raise;
        }

        /// <summary>
        /// Reads a token: a fold folds, a check checks or calls depending on whether a
        /// wager is faced, a bet bets or raises by the same rule, a raise raises; anything
        /// else counts as a check.
        /// </summary>
        public static (ActionType Type, int Size) ParseToken(string token, bool facingBet)
        {
            if (token.Length == 0)
            {
                return (ActionType.Check, 0);
            }

            return token[0] switch
            {
                Fold => (ActionType.Fold, 0),
                Check => (facingBet ? ActionType.Call : ActionType.Check, 0),
                Bet => (facingBet ? ActionType.Raise : ActionType.Bet, SizeOf(token)),
                Raise => (ActionType.Raise, SizeOf(token)),
                _ => (ActionType.Check, 0),
            };
        }

        /// <summary>Whole-chip blind denominator with the report's fallback.</summary>
        public static int ChipsPerBigBlind(float simBigBlind, int reportBigBlindChips)
        {
            // Math.Round rounds halves to even, so 2.5 gives 2. Anything below 0.5 gives 0 and
            // falls through to the report's value.
            int fromSim = (int)System.Math.Round(simBigBlind);
            if (fromSim > 0)
            {
                return fromSim;
            }

            return reportBigBlindChips > 0 ? reportBigBlindChips : DefaultPot;
        }

        /// <summary>
        /// The part of the wager beyond the call, as a fraction of the pot as it stood
        /// before the wager fell.
        /// </summary>
        public static float PercentOfPot(int sizeChips, int potChips, string lineKey)
        {
            int facing = FacingChips(lineKey);
            // Example: the key ends ":b50:r150", the pot is 200 and the key has at least four
            // parts. Then facing is 150 and own is 50, so the pot before is 300. A raise to 450
            // gives (450 - 150) / 300 = 1.0.
            int potBeforeAction = potChips + facing - OwnChips(lineKey);
            if (potBeforeAction <= 0)
            {
                return 0f;
            }

            return (float)(sizeChips - facing) / potBeforeAction;
        }

        /// <summary>The bet being called by the wager the line already carries.</summary>
        public static int FacingChips(string lineKey)
        {
            // The separator is known to exist here, because FacesABet returned true.
            return FacesABet(lineKey) ? SizeOf(lineKey[(lineKey.LastIndexOf(Separator) + 1)..]) : 0;
        }

        /// <summary>The earlier wager of the same street, which the new one overrides.</summary>
        private static int OwnChips(string lineKey)
        {
            string[] parts = lineKey.Split(Separator);
            // The second-to-last token counts only when the key has more than three parts.
            bool ownWager = parts.Length > 3 && parts[^2] is [Bet or Raise, ..];
            return ownWager ? SizeOf(parts[^2]) : 0;
        }

        public static bool IsAllIn(int sizeChips, int allInChips)
        {
            // An allInChips of 0 or less disables the all-in check, so nothing is all-in.
            return allInChips > 0 && sizeChips >= allInChips;
        }

        private static int SizeOf(string token)
        {
            // Skips the leading action letter. A missing, non-numeric or overflowing number reads
            // as 0.
            return int.TryParse(token.AsSpan(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int size) ? size : 0;
        }

        private static ParsedAction Parse(string token, int dataIndex, bool facingBet, Sizing sizing)
        {
            var (type, size) = ParseToken(token, facingBet);
            // Only tokens starting with the check letter are labelled "Check". Any other token
            // read as a check keeps its own text as the label, and an empty token keeps an empty
            // label.
            return type switch
            {
                ActionType.Fold => new ParsedAction(dataIndex, "Fold", type, ActionOrder.Fold, 0),
                ActionType.Call => new ParsedAction(dataIndex, "Call", type, ActionOrder.CheckCall, 0),
                ActionType.Bet or ActionType.Raise => Sized(dataIndex, size, type, sizing),
                _ => new ParsedAction(dataIndex, token.StartsWith(Check) ? "Check" : token, type, ActionOrder.CheckCall, 0),
            };
        }

        /// <summary>
        /// A wager's label and sort: its type when unsized, all-in at or above the stack,
        /// otherwise its formatted size.
        /// </summary>
        private static ParsedAction Sized(int dataIndex, int size, ActionType type, Sizing sizing)
        {
            // A wager of 0 chips, including one whose number failed to parse, is labelled by its
            // type name. The all-in test comes before any size formatting.
            string label = size <= 0
                ? type.ToString()
                : IsAllIn(size, sizing.AllInChips)
                    ? "All-in"
                    : TextFormatters.FormatAction(type, false, size, sizing.ChipsPerBigBlind, PercentOfPot(size, sizing.PotChips, sizing.LineKey), Street.Flop, sizing.DisplayMode);

            return new ParsedAction(dataIndex, label, type, ActionOrder.Bet, size);
        }

        /// <summary>A parsed action, before its colour settles on bets and raises.</summary>
        private sealed record ParsedAction(int DataIndex, string Label, ActionType Type, ActionOrder Kind, int Size);

        /// <summary>
        /// Chips per big blind when neither the sim nor the report gives one.
        /// </summary>
        private const int DefaultPot = 100;

        /// <summary>
        /// The token characters of a line key.
        /// </summary>
        private const char Separator = ':';
        private const char Fold = 'f';
        private const char Check = 'c';
        private const char Bet = 'b';
        private const char Raise = 'r';

        /// <summary>
        /// The action order down a player column: folds, then checks and calls, then
        /// wagers by size.
        /// </summary>
        private enum ActionOrder
        {
            Fold,
            CheckCall,
            Bet,
        }

        private sealed record Sizing(int ChipsPerBigBlind, int AllInChips, int PotChips, string LineKey, BetSizeDisplayMode DisplayMode);
    }

    /// <summary>
    /// One entry of a report axis: a header when it carries no column, otherwise a
    /// column with its label and description.
    /// </summary>
    public sealed record ReportAxisItem(string Category, ReportColumn Column)
    {
        public bool IsHeader => Column is null;

        /// <summary>
        /// Headers show their category. A missing category shows as empty text.
        /// </summary>
        public string Text => Column?.Label ?? Category ?? string.Empty;

        public string? Description => Column?.Description;
    }
}
