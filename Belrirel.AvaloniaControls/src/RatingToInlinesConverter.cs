/*
 * Turns a decision rating, plus an optional brilliancy rule, into a list of text runs for a
 * multi-binding. The first bound value picks a rating display: prefix, keyword and suffix text,
 * with the keyword brush coming from the shared rating brush lookup. Brilliant ratings also read
 * the second bound value to choose their suffix. The prefix and suffix go through AddRuns, where
 * text between asterisks becomes bold, while the keyword is always one bold run in the rating's
 * brush.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Collections;
using Avalonia.Controls.Documents;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Belrirel.Core.Scoring;

namespace Belrirel.AvaloniaControls;

internal sealed class RatingToInlinesConverter : IMultiValueConverter
{
    public object Convert(IList<object> values, Type targetType, object parameter, CultureInfo culture)
    {
        // The nullable-enum "as" yields null for anything that is not a boxed DecisionRating,
        // including a missing or unset first binding value, and the converter then returns null.
        var rating = values.Count > 0 ? values[0] as DecisionRating? : null;
        if (rating is null)
            return null;

        // A missing second value, or one of another type, leaves the rule null, which
        // GetBrilliantDisplay sends to its generic wording.
        var brilliancyRule = values.Count > 1 ? values[1] as BrilliancyRule? : null;

        var brush = BelrirelConverters.GetRatingBrush(rating.Value, false);

        // The fallback arm covers any rating value not listed; its keyword is empty, so only the
        // (also empty) prefix and suffix would be added.
        var display = rating switch
        {
            DecisionRating.Brilliant
                => GetBrilliantDisplay(brilliancyRule, brush),
            DecisionRating.Best
                => new RatingDisplay("That's the ", "best", " play!", brush),
            DecisionRating.Good
                => new RatingDisplay(
                    "That's a ", "good", " play. The solver would do the same thing sometimes. But it's not the play I had in mind.", brush),
            DecisionRating.Inaccuracy
                => new RatingDisplay("That play won't lose you much money, but it's an ", "inaccuracy", ".", brush),
            DecisionRating.Mistake
                => new RatingDisplay("That's a ", "mistake", ".", brush),
            DecisionRating.Blunder
                => new RatingDisplay("", "Blunder!", " That play would be very costly.", brush),
            DecisionRating.Unrated
                => new RatingDisplay("This play is ", "unrated", ".", brush),
            _ => new RatingDisplay("", "", "", Brushes.Gray),
        };

        var inlines = new InlineCollection();

        AddRuns(inlines, display.Prefix);

        // Skipping an empty keyword avoids adding a bold run with no text.
        if (!string.IsNullOrEmpty(display.Keyword))
        {
            inlines.Add(new Run(display.Keyword)
            {
                FontWeight = FontWeight.Bold,
                Foreground = display.KeywordBrush,
            });
        }

        AddRuns(inlines, display.Suffix);

        return inlines;
    }

    /// <summary>
    /// Splits on '*' and makes every odd-indexed piece bold, so each pair of asterisks marks a bold
    /// span. For ", you found this difficult *Call*!" the pieces are ", you found this difficult ",
    /// "Call" and "!", and only "Call" (index 1) is bold.
    /// </summary>
    private static void AddRuns(InlineCollection inlines, string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        var parts = text.Split('*');
        for (var i = 0; i < parts.Length; i++)
        {
            // Empty pieces come from leading, trailing or adjacent asterisks. Skipping them keeps
            // the bold/plain alternation by index while adding no empty runs.
            if (parts[i].Length == 0)
                continue;

            inlines.Add(i % 2 == 1 ? new Run(parts[i]) { FontWeight = FontWeight.Bold } : new Run(parts[i]));
        }
    }

    /// <summary>
    /// Call rules and fold rules each map to one wording that bolds the action through asterisks. A
    /// null rule, or any rule not listed, gets the generic "difficult play" suffix with no bold
    /// span.
    /// </summary>
    private static RatingDisplay GetBrilliantDisplay(BrilliancyRule? brilliancyRule, IBrush brush)
    {
        return brilliancyRule switch
        {
            BrilliancyRule.Brilliant_Call_9Bb => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Call*!", brush),
            BrilliancyRule.Brilliant_Call_13Bb => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Call*!", brush),
            BrilliancyRule.Brilliant_Call_22bb_Vs_Bet_80Percent_Or_More => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Call*!", brush),
            BrilliancyRule.Brilliant_Call_33bb_Vs_Bet_65_79Percent => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Call*!", brush),
            BrilliancyRule.Brilliant_Call_44bb_Vs_Bet_39_64Percent => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Call*!", brush),
            BrilliancyRule.Brilliant_Call_66bb_All_Bet_Sizes => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Call*!", brush),
            BrilliancyRule.Brilliant_Fold_9Bb => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Fold*!", brush),
            BrilliancyRule.Brilliant_Fold_13Bb => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Fold*!", brush),
            BrilliancyRule.Brilliant_Fold_22bb_Vs_Bet_80Percent_Or_More => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Fold*!", brush),
            BrilliancyRule.Brilliant_Fold_33bb_Vs_Bet_65_79Percent => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Fold*!", brush),
            BrilliancyRule.Brilliant_Fold_44bb_Vs_Bet_39_64Percent => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Fold*!", brush),
            BrilliancyRule.Brilliant_Fold_66bb_All_Bet_Sizes => new RatingDisplay(
                "", "Brilliant", ", you found this difficult *Fold*!", brush),
            _ => new RatingDisplay("", "Brilliant", ", you found this difficult play!", brush),
        };
    }
}
