/*
 * Pairs a decision rating with the brilliancy rules that matched it.
 */
namespace Belrirel.Core.Scoring;

public record RngDecisionRating(DecisionRating Rating, System.Collections.Generic.IReadOnlyList<BrilliancyRule> BrilliantMatches);
