/*
 * Describes a stored sim or study, covering its storage, file type, table and stack setup, blinds,
 * rake and straddle.
 */
using Belrirel.Core.Shared;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Sims.Interfaces;

/// <summary>
/// This class holds metadata about a sim or study.
/// </summary>
public interface ISimInfo
{
    Guid Id { get; set; }

    StorageLocation StorageLocation { get; set; }

    string Path { get; set; }

    SaveType SaveType { get; set; }

    SimFileType FileType { get; set; }

    int TableSize { get; set; }

    List<float> StartingStacksInBb { get; set; }

    float Ante { get; set; }

    float SmallBlind { get; set; }

    float BigBlind { get; set; }

    float RakePercent { get; set; }

    float RakeCap { get; set; }

    StraddleType StraddleType { get; set; }

    /// <summary>
    /// True when every stack equals the first one, and also true for an empty list, because All
    /// returns true without ever reading index zero.
    /// </summary>
    public bool IsSymmetric => StartingStacksInBb.All(x => x == StartingStacksInBb[0]);

    /// <summary>
    /// Parses a comma-separated list such as "20,20,100"; float.Parse throws on empty or malformed
    /// parts.
    /// </summary>
    public static List<float> ConvertStringToStacks(string s)
    {
        return s.Split(',')
            .Select(float.Parse)
            .ToList();
    }
}
