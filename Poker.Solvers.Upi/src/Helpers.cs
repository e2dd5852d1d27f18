using System.Text.RegularExpressions;
using Poker.Enums;

namespace Poker.Solvers.Upi;

public static class Helpers
{
    /// <summary>
    /// Get user-friendly action labels from the specified nodeId
    /// </summary>
    public static IEnumerable<string> GetActionLabelsFromNodeId(
        string nodeId,
        int oopPreflopChips,
        int ipPreflopChips
    )
    {
        List<string> labels = new List<string>();

        bool isPreflopHeadsup = oopPreflopChips + ipPreflopChips > 0;
        bool rootToAct = ipPreflopChips < oopPreflopChips;

        string? runningNode = "r:0";
        // Each card in the id ends a street, so the split yields one piece per street, preflop
        // first.
        foreach (string street in Regex.Split(nodeId, ":[AKQJT98765432][sdhc]:?", RegexOptions.IgnoreCase))
        {
            bool bet = false;
            
            foreach (string code in street.ToUpperInvariant().Split(':'))
            {
                // The actor is worked out on the id built so far plus this code, so it is the seat
                // that made this action.
                RelativePosition? actor = LastPlayerToAct(
                    $"{runningNode}:{code}",
                    isPreflopHeadsup && rootToAct
                );

                // don't add "R" and "0" to the labels
                if (code == "R" || code == "0")
                {
                    continue;
                }

                if (code == "F")
                {
                    labels.Add("FOLD");
                }
                else if (code == "C")
                {
                    // preflop headsup, a check by the player with fewer chips in is a call
                    if (isPreflopHeadsup)
                    {
                        // Headsup preflop, the seat with fewer chips in faces the blind, so its
                        // "C" matches chips rather than checking.
                        RelativePosition act =
                            ipPreflopChips < oopPreflopChips
                                ? RelativePosition.IP
                                : RelativePosition.OOP;

                        labels.Add(
                            bet
                                ? "CALL"
                                : isPreflopHeadsup && actor == act
                                    ? "CALL"
                                    : "CHECK"
                        );
                    }
                    else
                    {
                        labels.Add(bet ? "CALL" : "CHECK");
                    }
                }
                else if (code.Contains('B'))
                {
                    // Preflop the blinds count as an opening bet, so the first bet there is
                    // already a raise.
                    string label = bet || isPreflopHeadsup ? "RAISE" : "BET";
                    // The amount comes from the id built so far plus this code, so it is this
                    // action's figure for this actor on this street.
                    int amount = ChipsOutOnCurrentStreet(
                        $"{runningNode}:{code}",
                        oopPreflopChips,
                        ipPreflopChips
                    )[$"{actor}"];

                    labels.Add($"{label} {amount}");
                    
                    bet = true;
                }

                // Skipped "R" and "0" codes are never appended here, since runningNode already
                // starts as "r:0".
                runningNode += $":{code}";
            }
            
            // add dummy street action to ensure raise is denoted on next street (instead of bet)
            runningNode += ":As";
        }

        return labels;
    }

    /// <summary>
    /// Get user-friendly action label from the specified nodeId
    /// </summary>
    public static string GetLastActionLabelFromNodeId(
        string nodeId,
        int oopPreflopChips,
        int ipPreflopChips
    )
    {
        // An id with no labelled action, such as "r:0", gives an empty string.
        string label =
            GetActionLabelsFromNodeId(nodeId, oopPreflopChips, ipPreflopChips).LastOrDefault()
            ?? "";

        return label;
    }

    /// <summary>
    /// From a given nodeId, determine the player to act. Null means root node.
    /// </summary>
    /// <param name="nodeId">Node ID from UPI</param>
    /// <param name="isPreflopHeadsup">Preflop headsup node where OOP is to act first on every street</param>
    public static RelativePosition? LastPlayerToAct(
        string nodeId,
        bool isPreflopHeadsup
    )
    {
        if (string.IsNullOrWhiteSpace(nodeId))
        {
            throw new ArgumentNullException(nameof(nodeId));
        }

        if (nodeId.ToUpperInvariant() == "R:0")
        {
            // root
            return null;
        }

        // Only the segment after the last card matters, since each street restarts the alternation
        // of turns.
        nodeId = Regex.Split(nodeId, ":[AKQJT98765432][sdhc]:?", RegexOptions.IgnoreCase).Last();

        // Parity of the segments after the last card marks the seat. Preflop headsup, "R:0:C"
        // gives 3 parts (odd), so IP acted last; after a card, "X" gives 1 part, so OOP acted last
        // there.
        bool oopToAct = nodeId.Split(':').Length % 2 == 0;

        if (isPreflopHeadsup)
        {
            return oopToAct ? RelativePosition.OOP : RelativePosition.IP;
        }

        // Without preflop blinds the parity reads the other way round from the headsup case.
        return oopToAct ? RelativePosition.IP : RelativePosition.OOP;
    }

    /// <summary>
    /// Return a dictionary of ChipsOut, based on the nodeId provided. 
    /// </summary>
    /// <returns>
    /// List of dictionaries, with key equating to "OOP" or "IP", and value being chips out.
    /// E.g. list of dictionaries with index == 0 being the preflop, index==1 being the flop, index==2 being the turn, val==3 being the river
    /// </returns>
    public static List<Dictionary<string, int>> ChipsOutOnStreets(
        string nodeId,
        int oopPreflopChips,
        int ipPreflopChips
    )
    {
        // Any preflop chips passed in mark the spot as headsup preflop, where blinds already count
        // as the opening bet.
        var isPreflopHeadsup = oopPreflopChips + ipPreflopChips > 0;
        
        var nodeIsPostFlop = Regex.IsMatch(nodeId, "[AKQJTakqjt98765432][SDHCsdhc]");
        
        // because ChipsOut doesn't actually tell us the total amount that's removed from our stack, but rather in target of "matching the bet" amount,
        // it's just way easier to do this calculation at the root when we're *before* the flop. It's less easy to do when we don't know how much was wagered preflop by a
        // different player
        if (isPreflopHeadsup && nodeIsPostFlop)
        {
            throw new InvalidOperationException(
                "ChipsOutOnStreets not supported for preflop sims that go to a flop"
            );
        }

        // for all sequential nodes up to the passed in node ID,
        // we want to keep track of all the chips of all bets
        // and that means *not* resetting to 0 between streets,
        // as ChipsOut does when it sees a red card
        List<Dictionary<string, int>> output = new List<Dictionary<string, int>>();
        Dictionary<string, int> alreadyAdded = new Dictionary<string, int>()
        {
            { "OOP", 0 },
            { "IP", 0 }
        };
        
        // handle case where caller just wants to know an action on the first node (preflop root) after some bets or blinds have been put in
        if (nodeId == "r:0")
        {
            output.Add(new Dictionary<string, int>()
            {
                { "OOP", oopPreflopChips },
                { "IP", ipPreflopChips }
            });
            
            return output;
        }
        
        foreach (string street in Regex.Split(nodeId, ":[AKQJT98765432][sdhc]:?", RegexOptions.IgnoreCase))
        {
            Dictionary<string, int> dict = new Dictionary<string, int>()
            {
                { "OOP", oopPreflopChips },
                { "IP", ipPreflopChips }
            };

            // Headsup preflop, the blinds count as a bet, so a first "C" is a call and not a
            // check.
            bool betMade = isPreflopHeadsup;
            int actions = 0;
            string previousCode = "";

            foreach (string code in street.ToUpperInvariant().Split(':'))
            {
                if (code == "R" || code == "0" || string.IsNullOrWhiteSpace(code))
                {
                    continue;
                }

                // when facing the first bet clicked, we still need to calculate the call amount
                // because the root action is actually where we put in our *blind*, but it'll
                // still register as the bet amount clicked
                string playerToAct = isPreflopHeadsup
                    && oopPreflopChips > ipPreflopChips
                    ? (actions % 2 == 0 ? "IP" : "OOP")
                    : (actions % 2 == 0 ? "OOP" : "IP");

                // for bet codes, amount to chips indicated from the sim code
                if (code.Contains('B'))
                {
                    // Bet amounts are totals across the hand, so the code after "B" is parsed and
                    // earlier streets' chips are taken off. For example, B150 after 50 went in on
                    // earlier streets puts 100 out on this street.
                    int chipsOut = int.Parse(code.AsSpan(1), System.Globalization.CultureInfo.InvariantCulture);

                    dict[playerToAct] = chipsOut - alreadyAdded[playerToAct];

                    betMade = true;
                }

                // for call codes, match the bet amount, given a bet has been made
                // we can also infer the bet amount if OOP is allowed to check first preflop.
                // we cannot infer the bet amount any other way, as we don't have a record of how much the other
                // person actually put into the pot - only that we need to match it now.
                // if you click a bet after I check, the only thing we can infer is how much we need to call, assuming no
                // limp has been made preflop (this is the only case we handle)
                else if (code.Contains('C') && betMade && previousCode != "C")
                {
                    // A call matches whatever the other seat has out on this street so far.
                    int chipsToMatch = dict[playerToAct == "IP" ? "OOP" : "IP"];

                    dict[playerToAct] = chipsToMatch;
                }

                previousCode = code;
                actions += 1;
            }

            // accumulate amounts
            alreadyAdded["IP"] += dict["IP"];
            alreadyAdded["OOP"] += dict["OOP"];

            output.Add(dict);
        }

        return output;
    }

    /// <summary>
    /// Return a dictionary of ChipsOut on the current street, based on the nodeId provided.
    ///
    /// E.g. r:0:C:C:Ah|X|B99  or r:0:C:C:Ah:X:B99:C:2s|X|C:9s
    /// </summary>
    /// <returns>
    /// Dictionary, with key equating to "OOP" or "IP", and value being chips out.
    /// </returns>
    public static Dictionary<string, int> ChipsOutOnCurrentStreet(
        string nodeId,
        int oopPreflopChips,
        int ipPreflopChips
    )
    {
        List<Dictionary<string, int>> chipsOutStreets = ChipsOutOnStreets(
            nodeId,
            oopPreflopChips,
            ipPreflopChips
        );

        return chipsOutStreets.Last();
    }

    public static bool WouldNextBetBeADonk(string nodeId, bool isPreflopAndHu)
    {
        // A trailing card is stripped so the test looks at the street that just ended.
        nodeId = Regex.Replace(nodeId, ":[AKQJTakqjt98765432][SDHCsdhc]$", "");
        nodeId = nodeId.ToUpperInvariant();

        var codes = nodeId.Split(':');

        // The next bet is a lead into the previous caller when OOP was the last to act and that
        // action was a call of a bet.
        return
            LastPlayerToAct(nodeId, isPreflopAndHu) == RelativePosition.OOP
            && codes.Last() == "C"
            && codes[codes.Length - 2].Contains('B');
    }
}
