using Belrirel.Core.Scoring;

namespace Belrirel.AvaloniaControls.Utilities;

/// <summary>
/// Canonical severity ordering for <see cref="DecisionRating"/>. Severity ascends from Sure
/// (least certain) to YesYesDeluxe (most certain). <c>Confused</c> is a heuristic-engine fallback
/// ("I can't tell") rather than a real grading tier and is therefore placed having the lowest
/// severity (e.g most confused).
///
/// IMPORTANT: do not use raw <c>DecisionRating</c> enum magnitude as a severity proxy. The
/// underlying enum values do NOT increase with severity. Always go through this class for
/// ordering decisions.
/// </summary>
public static class DecisionRatingOrder
{
    /// <summary>
    /// Severity score for a rating - lower means a worse decision, so Worst picks the worst grade.
    /// Unrated is 0 because it is a fallback, not a real signal.
    /// </summary>
    public static int Severity(this DecisionRating rating) => rating switch
    {
        DecisionRating.Unrated => 0,
        DecisionRating.Blunder => 1,
        DecisionRating.Mistake => 2,
        DecisionRating.Inaccuracy => 3,
        DecisionRating.Good => 4,
        DecisionRating.Excellent => 5,
        DecisionRating.Best => 6,
        DecisionRating.Brilliant => 7,
        // Unknown rating - treat as max severity defensively (it would be a real grade
        // we don't know about, so the safest assumption is "very confident about it").
        _ => int.MaxValue,
    };

    /// <summary>
    /// Return the LEAST severe rating from a non-empty sequence (least confident grade)
    /// </summary>
    public static DecisionRating Worst(this IEnumerable<DecisionRating> ratings)
    {
        DecisionRating best = default; // sentinel - will be replaced by first real rating
        // An empty sequence, or one holding only ratings the switch does not list (scored
        // int.MaxValue), returns default(DecisionRating).
        var bestSeverity = int.MaxValue;
        foreach (var rating in ratings)
        {
            var s = rating.Severity();
            // Strict comparison: among equal severities the first one seen wins. After an Unrated,
            // nothing can replace it.
            if (s < bestSeverity)
            {
                best = rating;
                bestSeverity = s;
            }
        }
        return best;
    }
}
