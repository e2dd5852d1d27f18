using System.Collections.ObjectModel;
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Features.Drills;

namespace Belrirel.Ui.Drills.Tests;

public class DrillSummaryTests
{
    /// <summary>
    /// The summary the table opens at the session's end: each decision is counted in its rating's
    /// row, Mistake included.
    /// </summary>
    [Fact]
    public void EveryDecisionFallsInItsRatingRow()
    {
        DecisionRating[] ratings = [DecisionRating.Best, DecisionRating.Best, DecisionRating.Brilliant,
            DecisionRating.Mistake, DecisionRating.Mistake, DecisionRating.Mistake];
        var hand = new DrillGameHistory
        {
            HeroActions = ratings.Select(r => new DrillHeroAction { DecisionRating = r, IsFirstAttempt = true }).ToList(),
        };

        var summary = new DrillSummaryViewModel(new ObservableCollection<DrillGameHistory> { hand }, 0, 0, DrillType.Normal);

        Assert.Equal(6, summary.RatingTallies.Sum(t => t.Count));
        Assert.Equal(3, summary.RatingTallies.Single(t => t.Rating == DecisionRating.Mistake).Count);
    }
}
