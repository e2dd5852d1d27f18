/*
 * Describes a sim to load together with the table setup it belongs to. Each of the three
 * constructors takes a different source: a cloud file, raw solve bytes, or no source at all with
 * only the table fields. Only SolveBytes can change after construction, and every other member is
 * fixed by the constructor that ran.
 */
using Poker.Solvers.Upi;

namespace Poker.Solvers.UniversalSolver;

public class SimFile
{
    public SimFile(
        CloudSimFile cloudSimFile,
        Guid simInfoId,
        SimFileType fileType,
        bool isPreflop,
        int tableSize,
        IEnumerable<Poker.Enums.AbsolutePosition> playerPositions,
        float bigBlindInChips)
    {
        CloudSimFile = cloudSimFile;
        SimInfoId = simInfoId;
        FileType = fileType;
        IsPreflop = isPreflop;
        TableSize = tableSize;
        // ToList copies the positions at construction, so later changes to the caller's sequence
        // do not show here.
        ActivePlayerPositions = playerPositions.ToList();
        BigBlindInChips = bigBlindInChips;
    }

    public SimFile(
        byte[] solveBytes,
        Guid simInfoId,
        SimFileType fileType,
        bool isPreflop,
        int tableSize,
        IEnumerable<Poker.Enums.AbsolutePosition> playerPositions,
        float bigBlindInChips)
    {
        SolveBytes = solveBytes;
        SimInfoId = simInfoId;
        FileType = fileType;
        IsPreflop = isPreflop;
        TableSize = tableSize;
        ActivePlayerPositions = playerPositions.ToList();
        BigBlindInChips = bigBlindInChips;
    }

    /// <summary>
    /// Leaves SimInfoId as Guid.Empty and both CloudSimFile and SolveBytes null; PreflopTreeSolver
    /// uses this form for a tree built from node ids alone.
    /// </summary>
    public SimFile(
        IEnumerable<Poker.Enums.AbsolutePosition> playerPositions,
        float bigBlindInChips,
        bool isPreflop,
        int tableSize,
        SimFileType fileType)
    {
        IsPreflop = isPreflop;
        TableSize = tableSize;
        ActivePlayerPositions = playerPositions.ToList();
        BigBlindInChips = bigBlindInChips;
        FileType = fileType;
    }
    
    public byte[]? SolveBytes { get; set; }
    public string? LocalFilePath { get; }
    public CloudSimFile? CloudSimFile { get; }
    public Guid SimInfoId { get; }
    public SimFileType? FileType { get; }
    public bool IsPreflop { get; }
    public int TableSize { get; }
    public IReadOnlyList<Poker.Enums.AbsolutePosition> ActivePlayerPositions { get; }
    public float BigBlindInChips { get; }
}
