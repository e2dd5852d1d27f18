/*
 * Summarizes drill results as counts: totals of hands and of correct and incorrect answers, plus
 * the same three counts for tracked hands only.
 */
using Poker.ExpectedValueCalculator;
using Poker.ExpectedValueCalculator.Definitions;
using Poker.Parsers;
using Poker.Solvers.UniversalSolver.Helpers;

namespace Belrirel.Api.Contracts.Drills;

public class GetDrillStatsResponse
{
    public int TotalHands { get; set; }
    public int TotalCorrect { get; set; }
    public int TotalIncorrect { get; set; }
    public int TotalTrackedHands { get; set; }
    public int TrackedCorrect { get; set; }
    public int TrackedIncorrect { get; set; }
}
