/*
 * Carries only the id of the drill hand history being reported to a leaderboard; the id is a Guid
 * value type, so it is never null.
 */
using Poker.ExpectedValueCalculator;
using Poker.ExpectedValueCalculator.Decision.EdgeCalculators;
using Poker.ExpectedValueCalculator.Decision.Strats.Preflop;
using Poker.ExpectedValueCalculator.Decision.Strats.Preflop.PreflopTrainer;
using Poker.ExpectedValueCalculator.Definitions;
using Poker.ExpectedValueCalculator.Performance;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Drills;

public class DrillLeaderboardReportHandRequest
{
    public Guid DrillHandHistoryId { get; set; }
}
