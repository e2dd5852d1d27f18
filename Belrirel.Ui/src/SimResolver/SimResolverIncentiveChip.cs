namespace Belrirel.Ui.Features.SimResolver;

/// <summary>One incentive of a profile, rendered as a chip on the preset row and the profile editor.</summary>
/// <param name="Action">The decision the incentive weights: Fold, Check, Call or Bet.</param>
/// <param name="Value">The signed value as it appears on the chip, e.g. "+1" or "−1.5".</param>
/// <param name="IsPositive">Drives the colour: positive reads as reward, negative as deterrent.</param>
public sealed record SimResolverIncentiveChip(string Action, string Value, bool IsPositive);
