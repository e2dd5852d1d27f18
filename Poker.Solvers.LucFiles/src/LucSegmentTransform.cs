/*
 * Describes how a segment is mapped, either unchanged or by swapping two suit indexes; Identity
 * marks both indexes unused with -1.
 */
using System.Linq;

namespace Poker.Solvers.LucFiles;

internal readonly record struct LucSegmentTransform(
    LucSegmentTransformKind Kind,
    int SwapFrom,
    int SwapTo)
{
    public static LucSegmentTransform Identity { get; } = new(LucSegmentTransformKind.Identity, -1, -1);

    /// <summary>
    /// Stores both indexes as given, with no range or equality check.
    /// </summary>
    public static LucSegmentTransform SuitSwap(int from, int to) =>
        new(LucSegmentTransformKind.SuitSwap, from, to);
}

internal enum LucSegmentTransformKind
{
    Identity = 0,
    SuitSwap = 1
}
