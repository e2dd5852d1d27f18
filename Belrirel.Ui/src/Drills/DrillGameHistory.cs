/*
 * Records one drilled hand: the hero's cards, the board, the villains' cards, the score and the
 * ordered list of hero decisions, each compared against the solver. The table fills the history as
 * the hand is played. The computed properties summarise the decision list: the last entry supplies
 * the displayed hero and solver actions, and the averages condense all entries.
 */
using Belrirel.Core.Drills;
using Belrirel.Core.Scoring;
using Belrirel.Core.Drills.Models;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills;

public sealed class DrillGameHistory
{
    public string StartingNodeId { get; set; } = "r:0";

    /// <summary>
    /// The node the hand ended at; empty while it is played.
    /// </summary>
    public string EndingNodeId { get; set; } = "";

    public Guid SessionId { get; set; }

    public DrillType DrillType { get; set; }

    public Guid SimLibraryId { get; set; }

    public Guid PokerSimId { get; set; }

    public AbsolutePosition HeroPosition { get; set; }

    public List<string> HeroCards { get; set; } = new List<string>();

    public string HeroHand { get; set; } = "";

    public List<string> Board { get; set; } = new List<string>();

    /// <summary>
    /// Each dealt villain's cards as "position:cards", as the replay snapshot writes them; null
    /// until they are dealt.
    /// </summary>
    public List<string>? VillainCards { get; set; }

    /// <summary>
    /// The hand's score, set by the table when it submits the finished hand.
    /// </summary>
    public decimal? HandScore { get; set; }

    public List<DrillHeroAction> HeroActions { get; set; } = new List<DrillHeroAction>();

    public bool HasMultipleHeroActions => HeroActions.Count > 1;

    public bool IsHandPreflop => Board.Count == 0;

    /// <summary>
    /// Reads the last decision in the list, or "" before the first one is recorded; SolverAction
    /// below works the same way.
    /// </summary>
    public string HeroAction => HeroActions.Count > 0 ? HeroActions[^1].HeroAction : "";

    public string SolverAction => HeroActions.Count > 0 ? HeroActions[^1].SolverAction : "";

    /// <summary>
    /// True when any decision in the hand was wrong, not only the last one.
    /// </summary>
    public bool HeroActionIsIncorrect => HeroActions.Count > 0 && HeroActions.Any(heroAction => heroAction.IsIncorrect);

    /// <summary>
    /// Averages EV difference over first attempts only, so retries don't count: EvDiffs of 0.5 and
    /// 1.5 on first attempts plus a 3.0 retry give (0.5 + 1.5) / 2 = 1.0. It returns 0 when there
    /// are no first attempts, which avoids dividing by zero.
    /// </summary>
    public decimal AvgEvDiff => HeroActions.Any(a => a.IsFirstAttempt) ? HeroActions.Where(a => a.IsFirstAttempt).Sum(a => a.EvDiff) / HeroActions.Where(a => a.IsFirstAttempt).Count() : 0.0M;

    /// <summary>
    /// Unlike AvgEvDiff, this counts every decision, retries included, and gives 0 for an empty
    /// list.
    /// </summary>
    public decimal AvgAccuracy => HeroActions.Count > 0 ? HeroActions.Sum(a => a.Accuracy) / HeroActions.Count : 0;
}

public class DrillHeroAction
{
    public string NodeId { get; set; }

    public Guid PokerSimId { get; set; }

    public string HeroAction { get; set; } = "";

    public string SolverAction { get; set; } = "";

    public List<string> BoardSnapshot { get; set; } = new List<string>();

    /// <summary>
    /// Uses the board as it stood at this decision, whereas IsHandPreflop uses the hand's final
    /// board.
    /// </summary>
    public bool IsPreflop => BoardSnapshot.Count == 0;

    public decimal EvDiff { get; set; }

    public decimal Accuracy { get; set; }

    public bool IsIncorrect { get; set; }

    public bool IsFirstAttempt { get; set; }

    public DecisionRating DecisionRating { get; set; }

    public SpotDecisionMetrics? DecisionMetrics { get; set; }

    public IReadOnlyList<DrillHeroStrategyOption> Strategy { get; set; } = [];

    public DrillStrategyOption? ChosenOption { get; set; }

    public DrillStrategyOption? SolverOption { get; set; }

    public string FormattedEvDiff
    {
        get
        {
            // Retries are shown in parentheses, and "0.##" drops trailing zeros, so 1.256 gives
            // "(1.26)" and a first attempt of 2.50 gives "2.5".
            if (!IsFirstAttempt)
            {
                return $"({EvDiff:0.##})";
            }
            else
            {
                return $"{EvDiff:0.##}";
            }
        }
    }
}
