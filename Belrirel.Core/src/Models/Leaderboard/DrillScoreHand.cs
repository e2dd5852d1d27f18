/*
 * Records one drilled hand for leaderboard scoring: the subscription, sim library and sim pack,
 * the starting effective stack, and the decisions made. A new instance gets a fresh Guid as its
 * Id.
 */
namespace Belrirel.Core.Models.Leaderboard;
public class DrillScoreHand : ITrackable
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public Guid SubscriptionId { get; set; }
    public Guid SimLibraryId { get; set; }
    public Guid SimPackId { get; set; }
    public float StartingEffStack { get; set; }
    public List<DrillScoreDecision> Decisions { get; set; } = new();
}

/// <summary>
/// One decision within a drilled hand: pot size, best EV, average of other EVs, action count and
/// RNG accuracy.
/// </summary>
public class DrillScoreDecision
{
    public float CurrentPot { get; set; }
    public float BestEv { get; set; }
    public float OtherEvsAvg { get; set; }
    public int NumActions { get; set; }
    public float RngAccuracy { get; set; }
}
