/*
 * Describes a stored postflop sim file and sorts its preflop line into a common pot type.
 * GetCommonPostflopType replays the colon-separated preflop actions over the table's seat list,
 * dropping seats that fold. It returns SRP, 3BP, 4BP, 5BP, Limped, ISO or null. CommonPostflopType
 * runs it on this instance's PreflopLine and TableSize.
 */
using Belrirel.Core.Models.Subscription;
using Newtonsoft.Json;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.RegularExpressions;

namespace Belrirel.Core.Models;

public class PostflopSimInfo : ISimInfo
{
    public AbsolutePosition Position1 { get; set; }
    public AbsolutePosition Position2 { get; set; }
    public string PreflopLine { get; set; }

    /// <summary>
    /// Recomputed on every read. A TableSize of zero or less gives an empty string without running
    /// the classifier, and the classifier itself can return null.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public string CommonPostflopType => this.TableSize <= 0 ? "" : GetCommonPostflopType(PreflopLine, this.TableSize);

    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public StorageLocation StorageLocation { get; set; }
    public Guid SimPackId { get; set; }
    [JsonIgnore]
    public SimPack SimPack { get; set; }
    public string Path { get; set; }
    public string Name { get; set; }
    public SaveType SaveType { get; set; }
    public SimFileType SimFileType { get; set; }
    public int TableSize { get; set; }
    public List<float> StartingStacksInBb { get; set; }
    public float Ante { get; set; }
    public float SmallBlindInChips { get; set; }
    public float BigBlindInChips { get; set; }
    public float Rake { get; set; }
    public float RakeCap { get; set; }

    public static string GetCommonPostflopType(string preflopLine, int tableSize)
    {
        // A copy of the seat list whose index order is treated as the order of action; folds
        // shrink this copy, so later seats move down an index.
        List<AbsolutePosition> activePositions = new(PokerHelper.GetAbsolutePositions(tableSize));
        HashSet<AbsolutePosition> playerPositionsWithActions = new();

        string[] splittedPreflopLine = preflopLine.Split(':');

        char? firstAction = null;
        string streetPreflopLineActions = null;

        int i = 0;
        // Worked example for six seats and the line f:f:f:b:f:c. Three folds remove seats 0, 1 and
        // 2. Seat 3 plays b, which becomes the first action, and i becomes 1. The next fold
        // removes seat 4. Seat 5, now at index 1, plays c. The joined string is b:c with one b, so
        // the result is SRP.
        foreach (string action in splittedPreflopLine)
        {
            // R (in either case) and 0 are skipped without taking a seat or moving the index.
            if (action.ToUpperInvariant() == "R" || action.ToUpperInvariant() == "0")
            {
                // node is not interesting
                continue;
            }

            char? symbol = action[0];

            // Past the last remaining seat the index wraps to 0, so action goes round the table
            // again.
            if (i > activePositions.Count - 1)
            {
                // repeat
                i = 0;
            }

            AbsolutePosition actionPosition = activePositions[i];

            // A fold removes the seat and leaves i as it is, so the next seat slides into index i.
            if (symbol == 'f')
            {
                // remove position from postflop overview
                activePositions.Remove(actionPosition);
                continue;
            }

            if (firstAction == null)
            {
                firstAction = symbol;
            }

            playerPositionsWithActions.Add(actionPosition);

            // A third distinct seat that acts ends the method with null.
            if (playerPositionsWithActions.Count > 2)
            {
                // more than 2 players with actions, not interestng for postflop solutions
                return null;
            }

            if (firstAction != null)
            {
                // Only the first character of each entry is kept, joined with colons, for example
                // b:c.
                streetPreflopLineActions += streetPreflopLineActions == null ? action[0].ToString() : $":{action[0]}";
            }

            i++;
        }

        // Counts the entries that start with b.
        int nrBetsAndRaises = Regex.Matches(streetPreflopLineActions, "b").Count;

        // A line opened by b maps one to four b entries onto SRP through 5BP. A line opened by p
        // gives Limped with no b and ISO with one b. Any other opener or count gives null.
        if (firstAction == 'b')
        {
            if (nrBetsAndRaises == 1) return "SRP";
            if (nrBetsAndRaises == 2) return "3BP";
            if (nrBetsAndRaises == 3) return "4BP";
            if (nrBetsAndRaises == 4) return "5BP";
        }

        if (firstAction == 'p')
        {
            if (nrBetsAndRaises == 0) return "Limped";
            if (nrBetsAndRaises == 1) return "ISO";
        }

        return null;
    }
}
