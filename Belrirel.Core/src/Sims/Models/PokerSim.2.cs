/*
 * Models stored poker simulations. A PokerSim groups its postflop sim records with an optional
 * preflop one, and all of them carry the table size, stacks, rake, ante and straddle settings.
 * PostflopSimInfo also sorts its own preflop action string into one of the CommonPostflopLineType
 * categories, and recomputes it on each read of CommonPostflopLine. It does this by walking the
 * seats in turn order, dropping players who fold and rejecting any line in which more than two
 * seats take a non-fold action.
 */
using System.Diagnostics;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Sims.Models;

[DebuggerDisplay("Id: {Id}, Table: {TableSize}P, Rake: {RakeName}, Ante: {AntePercent}, Straddle: {StraddleType}")]
public class PokerSim
{
    public Guid Id { get; set; }
    public StorageLocation StorageLocation { get; set; }
    public int TableSize { get; set; }
    public required List<float> StartingStacksInBb { get; set; }
    /// <summary>
    /// Largest starting stack, taken as the last value in ascending order; Last throws if the list
    /// is empty.
    /// </summary>
    public float BiggestStack => StartingStacksInBb.Order().Last();
    public float Rake { get; set; }
    public string RakeName { get; set; } = "";
    public float RakeCap { get; set; }
    public float AntePercent { get; set; }
    public StraddleType StraddleType { get; set; }
    public List<PostflopSimInfo> PostflopSimInfos { get; set; } = [];
    public Guid? SimLibraryId { get; set; }
    public Guid? PreflopSimInfoId { get; set; }
    public PreflopSimInfo? PreflopSimInfo { get; set; }
    public bool IsRetired { get; set; }
}

public class PostflopSimInfo : ISimInfo
{
    public Guid Id { get; set; }
    public Guid? PokerSimId { get; set; }
    public StorageLocation StorageLocation { get; set; }
    public string Path { get; set; } = "";
    public SaveType SaveType { get; set; }
    public SimFileType FileType { get; set; }
    public int TableSize { get; set; }
    public float Ante { get; set; }
    public float SmallBlind { get; set; }
    public float BigBlind { get; set; }
    public List<float> StartingStacksInBb { get; set; } = [];
    public float RakePercent { get; set; }
    public float RakeCap { get; set; }
    public AbsolutePosition Position1 { get; set; }
    public AbsolutePosition Position2 { get; set; }
    public string PreflopLine { get; set; } = "";
    public StraddleType StraddleType { get; set; }
    public string? CommonPostflopLine => GetCommonPostflopType(PreflopLine, TableSize, StraddleType);

    public static string? GetCommonPostflopType(string preflopLine, int tableSize, StraddleType straddleType)
    {
        if (tableSize <= 0) //needed to avoid getting 1 tablesize from preflopsim origin
        {
            return null;
        }

        // Seat order comes from PokerHelper for this table size and straddle type; the spread
        // builds a new list, so folded seats can be removed from it during the walk.
        List<AbsolutePosition> seats = [.. PokerHelper.GetAbsolutePositions(tableSize, straddleType)];
        HashSet<AbsolutePosition> acted = [];

        string[] blocks = preflopLine.Split(':');
        char? firstRaise = null;
        string? relativeLine = null;
        int index = 0;

        foreach (var block in blocks)
        {
            // Only the first character of each block is used, so a sized bet such as 'b2.5' is
            // read as 'B'.
            string part = block.ToUpperInvariant();

            if (part.Length == 0 || part == "R" || part == "0") //part of preflopline in some preflopsims, not required by this methodology
            {
                continue;
            }

            char action = part[0];

            // Once index passes the last remaining seat, action wraps back to the first seat still
            // in the hand.
            if (index > seats.Count - 1)
            {
                index = 0;
            }

            AbsolutePosition seat = seats[index];

            // A fold removes the seat without advancing index, so the next seat slides into the
            // same position and acts next.
            if (action == 'F')
            {
                seats.Remove(seat);
                continue;
            }

            // The first non-fold action, 'B' or 'C', decides which family of categories the line
            // can fall into.
            firstRaise ??= action;

            acted.Add(seat);
            // A third distinct seat acting makes the pot multiway, which has no category.
            if (acted.Count > 2)
            {
                return null;
            }

            if (firstRaise is not null)
            {
                relativeLine += $":{action}";
            }

            index += 1;
        }

        if (relativeLine is null)
        {
            return null;
        }

        // Each 'B' in relativeLine is one raise. Example: 'F:F:B:F:C' removes two seats, the third
        // bets, one more folds and the next calls, giving ':B:C'; that has one 'B', so the result
        // is SRP.
        int count = relativeLine.Count(x => x == 'B');

        if (firstRaise == 'B')
        {
            if (count == 1)
                return CommonPostflopLineType.SRP;

            if (count == 2)
                return CommonPostflopLineType.BET3;

            if (count == 3)
                return CommonPostflopLineType.BET4;

            if (count == 4)
                return CommonPostflopLineType.BET5;
        }

        // Limp-led lines: 'C:C' gives LIMPED. With only two seats left, 'C:B:C' wraps back to the
        // limper and gives ISO.
        if (firstRaise == 'C')
        {
            if (count == 0)
                return CommonPostflopLineType.LIMPED;

            if (count == 1)
                return CommonPostflopLineType.ISO;
        }

        // Any other first action or raise count, such as five raises or a limp followed by two
        // raises, gives null.
        return null;
    }
}

public class PreflopSimInfo : ISimInfo
{
    public Guid Id { get; set; }
    public StorageLocation StorageLocation { get; set; }
    public string Path { get; set; } = "";
    public SaveType SaveType { get; set; }
    public SimFileType FileType { get; set; }
    public int TableSize { get; set; }
    public float Ante { get; set; }
    public float SmallBlind { get; set; }
    public float BigBlind { get; set; }
    public List<float> StartingStacksInBb { get; set; } = [];
    public float RakePercent { get; set; }
    public float RakeCap { get; set; }
    public StraddleType StraddleType { get; set; }
}
