using Belrirel.Core.Shared;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Sims.Models;

using ISimInfo = Interfaces.ISimInfo;

/// <summary>
/// Represents one tree of a simulation, within the whole runtime context of it. Currently, only handling the heads-up case.
/// </summary>
public class PostflopSimInfo: ISimInfo
{
    public Guid Id { get; set; }

    public Guid? PokerSimId { get; set; }

    public StorageLocation StorageLocation { get; set; }

    public string Path { get; set; } = "";

    public SaveType SaveType { get; set; }

    public SimFileType FileType { get; set; }

    //  For legacy reasons, we are keeping a copy of all the attribs found in PokerSim, enabling easier single-tree simcases. Later it would be better to remove the PokerSim class and work only with separate sim chunks that are solved in unison.
    public int TableSize { get; set; }

    public float Ante { get; set; }

    public float SmallBlind { get; set; }

    public float BigBlind { get; set; }

    public List<float> StartingStacksInBb { get; set; } = [];

    public string PreflopLine { get; set; } = "";

    /// <summary>
    /// Recomputed on each read from PreflopLine, TableSize and StraddleType.
    /// </summary>
    public string? CommonPostflopLine => GetCommonPostflopType(PreflopLine, TableSize, StraddleType);

    public float RakePercent { get; set; }

    public float RakeCap { get; set; }

    public AbsolutePosition Position1 { get; set; }

    public AbsolutePosition Position2 { get; set; }

    public StraddleType StraddleType { get; set; }

    public static string? GetCommonPostflopType(string preflopLine, int tableSize, StraddleType straddleType)
    {
        // Returns before any positions are looked up, so zero or negative sizes give null.
        if (tableSize <= 0) return null;

        var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType).ToList();

        var aggressiveActors = new HashSet<AbsolutePosition>();
        var actionString = preflopLine.Split(':');

        char? firstAgg = null;
        string? aggLineString = null;
        var i = 0;

        foreach (var action in actionString)
        {
            var upperAction = action.ToUpperInvariant();


            // These segments do not advance i, so they do not take up a seat.
            if (upperAction is "R" or "0" or "")
            {
                //  These cases represent adoption, so are of no concern here.
            }

            else
            {
                // Only the first letter is read, so sizes after it are ignored. Empty segments,
                // including an empty PreflopLine, are skipped above and never reach here.
                var aggLetter = upperAction[0];
                // Wraps to the first remaining position so the action continues around the table.
                if (i > positions.Count - 1) i = 0;
                var position = positions[i];

                if (aggLetter == 'F')
                {
                    // i is not advanced, so the next remaining actor moves into the current index.
                    positions.Remove(position);  //  It's a fold, so we remove the actor from the list, keeping all the rest.
                }
                else
                {
                    firstAgg ??= aggLetter;

						// Callers are added too, so any third position that calls or bets returns
						// null.
						aggressiveActors.Add(position);
                    if (aggressiveActors.Count > 2)
                        return null;  //  More than two entities took aggressive actions, which is something we do not support yet.

                    if (firstAgg != null)
                        aggLineString += aggLineString != null ? $":{aggLetter}" : $"{aggLetter}";

                    i++;
                };
            }
        }

        // Reached when every segment was R, 0 or a fold.
        if (aggLineString == null) return null;  //  No one adopted.
        
        // For example, B:C gives one B with a leading B, which is SRP. C:B:C starts with C and has
        // one B, which is ISO. B:B:C is 3BP.
        var numberOfAgg = aggLineString.Count(x => x == 'B');

        return firstAgg switch
        {
            'B' when numberOfAgg == 1 => CommonPostflopLineType.SRP,  //  1 bet-sizing is equivalent
            'B' when numberOfAgg == 2 => CommonPostflopLineType.BET3,
            'B' when numberOfAgg == 3 => CommonPostflopLineType.BET4,
            'B' when numberOfAgg == 4 => CommonPostflopLineType.BET5,
            'C' when numberOfAgg == 0 => CommonPostflopLineType.LIMPED,
            'C' when numberOfAgg == 1 => CommonPostflopLineType.ISO,
            _ => null
        };
    }
}
