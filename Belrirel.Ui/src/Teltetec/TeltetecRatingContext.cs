/*
 * Carries the street, pot, board, hero hand, both stack sizes and an optional accuracy as one
 * immutable value.
 */
using System.Collections.Generic;
using Poker.Enums;

namespace Belrirel.Ui.Features.Teltetec;

public readonly record struct TeltetecRatingContext(
    Street Street,
    float PotSizeBb,
    IReadOnlyList<string> Board,
    string HeroHand,
    float HandStackSizeBb,
    float DecisionStackSizeBb,
    double? Accuracy = null
);
