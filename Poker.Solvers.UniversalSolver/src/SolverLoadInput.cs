/*
 * Bundles what a solver load needs: shared game settings in SolverLoadInfo, plus one record per
 * source kind (preflop file source, postflop file source with lookup key, or raw postflop segment
 * bytes).
 */
using Poker.Enums;
using Poker.Solvers.LucFiles;

namespace Poker.Solvers.UniversalSolver;

public sealed class SolverLoadInfo(
    Guid? simInfoId,
    SimFileType fileType,
    bool isPreflop,
    int tableSize,
    IEnumerable<AbsolutePosition> activePlayerPositions,
    float bigBlindInChips)
{
    public Guid? SimInfoId { get; } = simInfoId;

    public SimFileType FileType { get; } = fileType;

    public bool IsPreflop { get; } = isPreflop;

    public int TableSize { get; } = tableSize;

    /// <summary>
    /// ToArray enumerates the sequence once at construction, so later changes to the caller's
    /// sequence don't show here.
    /// </summary>
    public IReadOnlyList<AbsolutePosition> ActivePlayerPositions { get; } = activePlayerPositions.ToArray();

    public float BigBlindInChips { get; } = bigBlindInChips;
}

public abstract record SolverLoadInput(SolverLoadInfo LoadInfo);

public sealed record LucPreflopLoadInput(ILucFileSource Source, SolverLoadInfo LoadInfo) : SolverLoadInput(LoadInfo);

public sealed record LucPostflopLoadInput(ILucFileSource Source, string LookupKey, SolverLoadInfo LoadInfo) : SolverLoadInput(LoadInfo);

/// <summary>
/// Takes bytes already read instead of a file source.
/// </summary>
public sealed record LucPostflopSegmentLoadInput(ReadOnlyMemory<byte> SegmentBytes, SolverLoadInfo LoadInfo) : SolverLoadInput(LoadInfo);
