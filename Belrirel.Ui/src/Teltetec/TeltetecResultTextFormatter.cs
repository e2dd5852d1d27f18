/*
 * Builds the plain-text share summary: a header with the number and the date, the score as a
 * percentage, one emoji per hand decision, and then an optional share link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belrirel.Core.Scoring;

namespace Belrirel.Ui.Features.Teltetec;

public static class TeltetecResultTextFormatter
{
    public static string Build(
        int? teltetecNumber,
        DateOnly publishDate,
        double totalScore,
        IReadOnlyList<TeltetecDecisionViewModel> handDecisions,
        string shareUrl)
    {
        var sb = new StringBuilder();

        // A default date gives empty date text. The culture is fixed to en-US so month names do
        // not depend on the machine's culture.
        var dateStr = publishDate == default
            ? ""
            : publishDate.ToString("MMMM d, yyyy", new System.Globalization.CultureInfo("en-US"));

        var header = teltetecNumber.HasValue
            ? $"Teltetec {teltetecNumber.Value} ({dateStr})"
            : $"Teltetec ({dateStr})";

        sb.AppendLine(header);

        // The score is scaled to a whole percent, e.g. 0.874 becomes 87.
        var scorePct = (int)Math.Round(totalScore * 100);
        sb.AppendLine($"Score: {scorePct}%");

        if (handDecisions.Count > 0)
        {
            var emojis = string.Concat(handDecisions.Select(d => GetEmoji(d.Rating, d.Score)));
            sb.AppendLine($"Hands: {emojis}");
        }

        if (!string.IsNullOrWhiteSpace(shareUrl))
            sb.Append(shareUrl);

        // Trimming drops the trailing newline that is left when no link is appended.
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// The rating decides the emoji first. Only a null or unlisted rating falls back to the score:
    /// 0.95 and above is a check, 0.30 and above is OK, anything lower or no score is a cross. The
    /// U+FE0F selector asks for emoji presentation.
    /// </summary>
    private static string GetEmoji(DecisionRating? rating, double? score)
    {
        switch (rating)
        {
            case DecisionRating.Brilliant:
            case DecisionRating.Best:
            case DecisionRating.Excellent:
                return "✅\uFE0F";
            case DecisionRating.Good:
                return "🆗\uFE0F";
            case DecisionRating.Inaccuracy:
                return "⚠\uFE0F";
            case DecisionRating.Mistake:
            case DecisionRating.Blunder:
                return "❌\uFE0F";
        }

        if (score.HasValue)
        {
            var s = score.Value;
            return s >= 0.95 ? "✅\uFE0F" : s >= 0.30 ? "🆗\uFE0F" : "❌\uFE0F";
        }

        return "❌\uFE0F";
    }
}
