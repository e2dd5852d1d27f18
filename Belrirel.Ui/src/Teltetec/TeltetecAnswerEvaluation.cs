/*
 * Immutable record that pairs a chosen action with the correct one, adding score, rating and
 * explanatory text.
 */
using System.Collections.Generic;
using Belrirel.Core.Scoring;

namespace Belrirel.Ui.Features.Teltetec;

/// <summary>
/// Record equality compares the list and dictionary by reference, not by contents.
/// </summary>
public record TeltetecAnswerEvaluation(
    string ChosenAction,
    string CorrectAction,
    double Score,
    DecisionRating Rating,
    IReadOnlyList<BrilliancyRule> BrilliantMatches,
    string QuickHit,
    string Explanation,
    string FullDeal,
    Dictionary<string, string> ConceptUrls
);
