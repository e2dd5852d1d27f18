/*
 * Submits a batch of drill hand histories in one request. The list starts empty rather than null,
 * so an instance built without setting it holds zero hands instead of a null reference, and
 * callers can iterate it without a null check.
 */
using Poker.ExpectedValueCalculator;
using Poker.ExpectedValueCalculator.Decision.EdgeCalculators;
using Poker.ExpectedValueCalculator.Decision.Strats.Preflop;
using Poker.ExpectedValueCalculator.Decision.Strats.Preflop.PreflopTrainer;
using Poker.ExpectedValueCalculator.Definitions;
using Poker.ExpectedValueCalculator.Performance;
using Poker.ExpectedValueCalculator.Performance.LeaderboardMetrics;
using Belrirel.Api.Contracts.Drills.Models;
using System.ComponentModel.DataAnnotations;
using Poker.Parsers;

namespace Belrirel.Api.Contracts.Drills;

public class SubmitDrillHandsRequest
{
    public List<DrillHandHistory> DrillHandHistories { get; set; } = [];
}
