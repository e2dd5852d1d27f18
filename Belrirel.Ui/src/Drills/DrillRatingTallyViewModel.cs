using Belrirel.Core.Scoring;

namespace Belrirel.Ui.Features.Drills;

/// <summary>One decision quality's share of the play's hands — a labelled row in the tally bar.</summary>
public class DrillRatingTallyViewModel
{
    /// <summary>
    /// Count is not checked against total. For example, 3 of 12 gives a Fraction of 0.25. A total
    /// of 0 gives 0 rather than dividing by zero.
    /// </summary>
    public DrillRatingTallyViewModel(DecisionRating rating, int count, int total)
    {
        Rating = rating;
        Count = count;
        Total = total;
    }

    public DecisionRating Rating { get; }
    public int Count { get; }
    public int Total { get; }

    public string Label => Rating.ToString();

    /// <summary>Share of the hands at this quality, 0..1.</summary>
    public double Fraction => Total > 0 ? (double)Count / Total : 0;
}
