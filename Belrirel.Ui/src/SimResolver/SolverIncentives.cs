/*
 * Four per-action weights as a value record; None sets all four to zero.
 */
namespace Belrirel.Ui.Features.SimResolver;
public sealed record SolverIncentives(double Fold, double Check, double Call, double BetRaise)
{
    public static SolverIncentives None { get; } = new(0, 0, 0, 0);
}
