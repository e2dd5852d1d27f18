/*
 * Interprets colon-separated node ids, where r and 0 are skipped tokens, f folds, c calls or
 * checks, b followed by a number bets, and card segments open a new street, to derive seats, chips
 * put in, street, node type, last action and pot. Most methods share one walk: take the seat list
 * from PokerHelper.GetAbsolutePositions, advance an index for each acting token with wrap-around,
 * remove folders in place, and on a card segment reorder the seats by enum value (BB then SB
 * heads-up) and restart at index zero. GetLastAction and GetMainPot build on GetPlayersChipsOut2,
 * GetStreet and GetActingPlayerPosition; no state is kept between calls.
 */
using System.Text.RegularExpressions;
using Poker.Enums;

namespace Poker.Solvers.UniversalSolver;

public class NodeId
{
    
    /// <summary>
    /// Rewrites the number after each b into big blinds, dividing by bbChipsPre until the first
    /// card segment and by bbChipsPost after it, rounded to two decimals; every other segment
    /// passes through unchanged. Example: with bbChipsPre 2 and bbChipsPost 4, "r:0:b6:c:AsKd7h:b8"
    /// becomes "r:0:b3:c:AsKd7h:b2".
    /// </summary>
    public static string ConvertNodeIdToBbs(string nodeId, float bbChipsPre, float bbChipsPost)
    {
        var parts = nodeId.Split(':');
        var resultParts = new List<string>();
        var isPreflop = true;

        foreach (string part in parts)
        {
            // The first segment CARD_REGEX matches switches to the postflop blind for the rest of
            // the id; isPreflop never turns back to true.
            if (PokerHelper.CARD_REGEX.IsMatch(part))
            {
                isPreflop = false;
                resultParts.Add(part);
            }
            else
            {
                // Indexing part[0] requires non-empty segments; an empty one, as from a doubled or
                // trailing colon, throws.
                if (part[0] == 'b')
                {
                    var bbChips = isPreflop ? bbChipsPre : bbChipsPost;
                    // The number is read with float.Parse under the current culture, so "b2.5"
                    // with a blind of 2 yields "b1.25".
                    var convertedValue = Math.Round(float.Parse(part.Substring(1)) / bbChips, 2);
                    resultParts.Add($"b{convertedValue}");
                }
                else
                {
                    resultParts.Add(part);
                }
            }
        }

        return string.Join(':', resultParts);
    }
    
    
    /// <summary>
    /// Returns the seats still in after the preflop action, the text before the first run of three
    /// adjacent cards. Each f deletes the seat at the turn index, c, b and other tokens advance it,
    /// and r and 0 take no turn. Example: with seats [P0, P1, P2, P3] and "r:0:f:c:f", P0 is
    /// removed, P1 calls, P2 is removed, leaving [P1, P3].
    /// </summary>
    private static List<AbsolutePosition> RemovePrefopFoldedPlayers(string nodeId,
        int tableSize,
        StraddleType straddleType = StraddleType.None)
    {
        // Card pattern: [AKQJT9876543][SHDC], matches any card
        var cardpattern = "[AKQJTakqjt98765432][SDHCsdhc]";
        // Pattern to match the three flop cards in the string
        var pattern = cardpattern + cardpattern + cardpattern;

        // Split the string at the flop and remove empty parts
        var preflopActionsResult = Regex.Split(nodeId, pattern, RegexOptions.IgnoreCase).Where( x=> !string.IsNullOrEmpty(x))
            .Select(x => x.Trim(':')).ToList();

        var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
        var index = 0;
        foreach (var action in preflopActionsResult[0].Split(':'))
        {
            if (action is "r" or "0")
                continue;

            if (action == "f")
            {
                // RemoveAt shifts the next player into the current index, so the index is not
                // advanced, only wrapped when the removed seat was the last one.
                positions.RemoveAt(index);
                if (index >= positions.Count)
                    index = 0;
            }
            else
            {
                index++;
                if (index >= positions.Count)
                    index = 0;
            }
        }

        return positions;
    }

    /// <summary>
    /// Replays the id token by token and records under every prefix ("r", "r:0", "r:0:f", ...) a
    /// fresh ChipsOut per seat holding the chips put in on the current street and in the whole
    /// hand. Starting values include blinds, ante and straddle posts. Preflop bets and calls add
    /// the ante on top of the bet number, and postflop bet numbers are scaled by bbChipsPost /
    /// bbChipsPre. Card segments store the finished street, reorder the seats and zero the
    /// current-street chips.
    /// </summary>
    public static Dictionary<string, Dictionary<AbsolutePosition, ChipsOut>> GetPlayersChipsOut2(
        string nodeId,
        int tableSize,
        float sbChipsPre,
        float bbChipsPre,
        float ante,
        StraddleType straddleType,
        float bbChipsPost = 0
    )
    {
        var nodeIdsAndChips = new Dictionary<string, Dictionary<AbsolutePosition, ChipsOut>>();
        var lastPositionChips = new Dictionary<AbsolutePosition, ChipsOut>();
        // These three maps hold each seat's chips from finished streets; each is filled once, when
        // the flop, turn or river segment is first reached.
        var preflopChips = new Dictionary<AbsolutePosition, float>();
        var flopChips = new Dictionary<AbsolutePosition, float>();
        var turnChips = new Dictionary<AbsolutePosition, float>();

        var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);

        // The last and second-to-last seats receive the Under and Over straddle posts below;
        // ElementAtOrDefault yields the enum default when there are fewer than two seats.
        var rightBbPosition = positions.ElementAtOrDefault(positions.Count - 2);
        var rightSbPosition = positions.Last();

        foreach (var position in positions)
        {
            flopChips.Add(position, 0);
            turnChips.Add(position, 0);
            preflopChips.Add(position, 0);
            // Example: with sbChipsPre 1, bbChipsPre 2, ante 0.5 and an Open straddle, SB starts
            // at 1.5, BB at 2.5 and BTN at 4.5.
            var startingChips = position switch
            {
                AbsolutePosition.SB => sbChipsPre,
                AbsolutePosition.BB => bbChipsPre,
                _ => 0
            };

            startingChips += ante;

            if (straddleType == StraddleType.Under && position == rightSbPosition)
            {
                startingChips += bbChipsPre * 2;
            }

            // Over posts four big blinds on the last seat and two on the second-to-last, six in
            // total, the same straddle amount GetMainPot adds.
            if (straddleType == StraddleType.Over)
            {
                if (position == rightSbPosition)
                {
                    startingChips += bbChipsPre * 4;
                }
                else if (position == rightBbPosition)
                {
                    startingChips += bbChipsPre * 2;
                }
            }

            if (position == AbsolutePosition.BTN && straddleType == StraddleType.Open)
            {
                startingChips += bbChipsPre * 2;
            }

            // CurrentStreet and Total start equal because nothing has been put in before this
            // street.
            lastPositionChips.Add(position, new ChipsOut(startingChips, startingChips));
        }

        var index = 0;
        // With the default bbChipsPost of 0 the multiplier is 1, so postflop numbers are used as
        // written.
        var multiplier = bbChipsPost > 0 ? bbChipsPost / bbChipsPre : 1;
        // Starting at the big blind lets a preflop call before any bet match the big blind.
        var lastBetSizeInChips = bbChipsPre;
        var parts = new List<string>();
        var nodeIdParts = nodeId.Split(':');

        var isFlopHit = false;
        var isTurnHit = false;
        var isRiverHit = false;

        foreach (var part in nodeIdParts)
        {
            parts.Add(part);
            // parts grows by one segment each pass, so nodeIdPart is always the prefix ending at
            // the current token and serves as the result key.
            var nodeIdPart = string.Join(':', parts);
            // The index wraps before the seat is read, because a fold on the last seat leaves it
            // one past the end.
            if (index >= positions.Count)
                index = 0;
            
            var position = positions[index];

            if (PokerHelper.CARD_REGEX.IsMatch(part))
            {
                // GetStreet counts card segments in the prefix, so the first is Flop, the second
                // Turn and the third River; a fourth makes GetStreet throw.
                var street = GetStreet(nodeIdPart);
                if (!isFlopHit && street == Street.Flop)
                {
                    // Only seats still in are copied; folded seats are not recomputed, so their
                    // last Total stays in every later snapshot.
                    foreach (var pos in positions)
                    {
                        preflopChips[pos] = lastPositionChips[pos].CurrentStreet;
                    }

                    isFlopHit = true;
                    // From the flop on, seats act in ascending enum order, or BB then SB heads-up,
                    // and the next actor is at index 0.
                    var tmp = tableSize != 2 ? positions.OrderBy(x => (int)x).ToList() : new List<AbsolutePosition>(){AbsolutePosition.BB, AbsolutePosition.SB};
                    
                    positions = tmp;
                    index = 0;
                    // With no bet on the street, a c token changes nothing, which is how a check
                    // is recorded.
                    lastBetSizeInChips = 0;
                    ResetCurrentStreetChips(lastPositionChips);
                }
                else if (isFlopHit && !isTurnHit && street == Street.Turn)
                {
                    foreach (var pos in positions)
                    {
                        flopChips[pos] = lastPositionChips[pos].CurrentStreet;
                    }

                    isTurnHit = true;
                    index = 0;
                    lastBetSizeInChips = 0;
                    ResetCurrentStreetChips(lastPositionChips);
                }
                else if (isTurnHit && !isRiverHit && street == Street.River)
                {
                    foreach (var pos in positions)
                    {
                        turnChips[pos] = lastPositionChips[pos].CurrentStreet;
                    }

                    isRiverHit = true;
                    index = 0;
                    lastBetSizeInChips = 0;
                    ResetCurrentStreetChips(lastPositionChips);
                }

                // Each remaining seat's Total is rebuilt as the finished streets plus
                // CurrentStreet, which is zero right after a reset; a seat with 6 in preflop shows
                // Total 6 and CurrentStreet 0 on the flop.
                foreach (var pos in positions)
                {
                    var total = 0f;
                    if (preflopChips.ContainsKey(pos))
                        total += preflopChips[pos];

                    if (isFlopHit)
                        if (flopChips.ContainsKey(pos))
                            total += flopChips[pos];

                    if (isTurnHit)
                        if (turnChips.ContainsKey(pos))
                            total += turnChips[pos];
                    
                    total += lastPositionChips[pos].CurrentStreet;
                    lastPositionChips[pos].Total = total;
                }

                // New ChipsOut objects are built for the snapshot, so later changes to
                // lastPositionChips leave earlier entries unchanged.
                nodeIdsAndChips[nodeIdPart] = lastPositionChips.ToDictionary(x => x.Key, x => new ChipsOut(x.Value.CurrentStreet, x.Value.Total));
                continue;
            }

            if (part == "f")
            {
                // The folder's chips stay in lastPositionChips and keep counting toward the pot;
                // the index is not advanced because the next player has moved into it.
                positions.RemoveAt(index);
                nodeIdsAndChips[nodeIdPart] = lastPositionChips.ToDictionary(x => x.Key, x => new ChipsOut(x.Value.CurrentStreet, x.Value.Total));
                continue;
            }

            if (part == "c")
            {
                // The caller's CurrentStreet is set to the last bet, plus the ante preflop, rather
                // than increased by it, and Total is rebuilt from the finished streets plus that
                // amount. Example: preflop with ante 0.5 after b6, the caller shows CurrentStreet
                // 6.5.
                if (lastBetSizeInChips > 0)
                {
                    lastPositionChips[position].CurrentStreet = isFlopHit == false ? lastBetSizeInChips + ante : lastBetSizeInChips;
                    var total = 0f;
                    if (preflopChips.ContainsKey(position))
                        total += preflopChips[position];

                    if (isFlopHit)
                        if (flopChips.ContainsKey(position))
                            total += flopChips[position];

                    if (isTurnHit)
                        if (turnChips.ContainsKey(position))
                            total += turnChips[position];
                    total += isFlopHit == false ? lastBetSizeInChips + ante : lastBetSizeInChips;
                    lastPositionChips[position].Total = total;
                }
            }
            else if (part[0] == 'b')
            {
                // Example: with bbChipsPre 2 and bbChipsPost 4, a postflop "b10" becomes 20 chips.
                lastBetSizeInChips = float.Parse(part[1..]) * (isFlopHit ? multiplier : 1);
                // Preflop the ante is added because the bet number replaces the starting value,
                // which already counted the ante.
                lastPositionChips[position].CurrentStreet = isFlopHit == false ? lastBetSizeInChips + ante : lastBetSizeInChips;
                var total = 0f;
                if (preflopChips.ContainsKey(position))
                    total += preflopChips[position];

                if (isFlopHit)
                    if (flopChips.ContainsKey(position))
                        total += flopChips[position];

                if (isTurnHit)
                    if (turnChips.ContainsKey(position))
                        total += turnChips[position];

                total += isFlopHit == false ? lastBetSizeInChips + ante : lastBetSizeInChips;
                lastPositionChips[position].Total = total;
            }

            // r and 0 take no turn; every other token that reaches here, including a c with no bet
            // to match, passes the turn on.
            if (part != "r" && part != "0")
            {
                index++;
            }

            nodeIdsAndChips[nodeIdPart] = lastPositionChips.ToDictionary(x => x.Key, x => new ChipsOut(x.Value.CurrentStreet, x.Value.Total));
        }

        return nodeIdsAndChips;
    }


    /// <summary>
    /// Zeroes CurrentStreet for every seat, folded ones included, and leaves Total alone. Setting a
    /// property through the indexer changes the ChipsOut object, not the dictionary, so enumeration
    /// can continue.
    /// </summary>
    private static void ResetCurrentStreetChips(Dictionary<AbsolutePosition, ChipsOut> chipsOut)
    {
        foreach (var position in chipsOut)
        {
            chipsOut[position.Key].CurrentStreet = 0;
        }
    }

    /// <summary>
    /// Preflop-only replay that records, for each prefix, a two-element list per seat with both
    /// entries holding that seat's chips in so far. The root "r:0" returns just the starting posts;
    /// otherwise r and 0 are skipped without creating entries, so the first key is the first prefix
    /// ending in an action. Example: bbChips 2, ante 0 and "r:0:b5:c" give the bettor and the next
    /// seat [5, 5].
    /// </summary>
    private static Dictionary<string, Dictionary<AbsolutePosition, List<float>>> GetPlayersChipsOutPreflop(string nodeId,
        int tableSize,
        float sbChips,
        float bbChips,
        float ante,
        StraddleType straddleType)
    {
        var allNodes = new Dictionary<string, Dictionary<AbsolutePosition, List<float>>>();
        var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
        var chipsOut = new Dictionary<AbsolutePosition, List<float>>();

        var rightBbPosition = positions.ElementAtOrDefault(positions.Count - 2);
        var rightSbPosition = positions.Last();

        foreach (var position in positions)
        {
            var startingChips = position switch
            {
                AbsolutePosition.SB => sbChips,
                AbsolutePosition.BB => bbChips,
                _ => 0
            };

            startingChips += ante;

            if (straddleType == StraddleType.Under && position == rightSbPosition)
            {
                startingChips += bbChips * 2;
            }

            if (straddleType == StraddleType.Over)
            {
                if (position == rightSbPosition)
                {
                    startingChips += bbChips * 4;
                }
                else if (position == rightBbPosition)
                {
                    startingChips += bbChips * 2;
                }
            }

            if (position == AbsolutePosition.BTN && straddleType == StraddleType.Open)
            {
                startingChips += bbChips * 2;
            }

            chipsOut.Add(position, [startingChips, startingChips]);
        }

        if (nodeId == "r:0")
        {
            allNodes[nodeId] = chipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
            return allNodes;
        }

        var idx = 0;
        // Starting at the big blind makes a limp set the caller to bbChips plus ante.
        var currentBbChipBet = bbChips;
        var currentNodeId = "";
        var actions = nodeId.Split(":");
        for (var i = 0; i < actions.Length; i++)
        {
            var action = actions[i];
            currentNodeId += i == 0 ? action : ":" + action;
            if (action is "r" or "0")
                continue;

            if (idx >= positions.Count)
                idx = 0;

            var position = positions[idx];

            if (action == "f")
            {
                // The folder's posted chips remain in chipsOut and in every later snapshot; only
                // the turn order drops it.
                positions.RemoveAt(idx);
                allNodes[currentNodeId] = chipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
                continue;
            }

            if (action == "c")
            {
                // Calls and bets overwrite both entries with the bet plus ante rather than adding
                // to earlier chips.
                chipsOut[position][0] = currentBbChipBet + ante;
                chipsOut[position][1] = currentBbChipBet + ante;
            }
            else if (action[0] == 'b')
            {
                currentBbChipBet = float.Parse(action[1..]);
                chipsOut[position][0] = currentBbChipBet + ante;
                chipsOut[position][1] = currentBbChipBet + ante;
            }

            idx++;

            // ToList copies each seat's list, so later updates don't alter this snapshot.
            allNodes[currentNodeId] = chipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
        }

        return allNodes;
    }

    /// <summary>
    /// Replays the action after the flop on its own, starting every seat at [0, 0]. Entry 1 holds
    /// the seat's chips on the current betting street and entry 0 what its last call or bet added.
    /// A b sets the street's price and a c pays up to it. Example: a seat holding 2 on the street
    /// that bets b6 gets [4, 6].
    /// </summary>
    private static Dictionary<string, Dictionary<AbsolutePosition, List<float>>> GetPlayersChipsOutPostflop(
        string postflopNodeId, 
        List<AbsolutePosition> positions,
        int tableSize,
        StraddleType straddleType)
    {
        var allNodes = new Dictionary<string, Dictionary<AbsolutePosition, List<float>>>();
        // The incoming list is replaced by a new ordered list, or by BB then SB heads-up, so the
        // RemoveAt calls below leave the caller's list untouched.
        positions = tableSize != 2 ? positions.OrderBy(x => (int)x).ToList() : new List<AbsolutePosition>(){AbsolutePosition.BB, AbsolutePosition.SB};
        var chipsOut = new Dictionary<AbsolutePosition, List<float>>();
        
        foreach (var position in positions)
        {
            chipsOut.Add(position, [0, 0]);
        }

        var idx = 0;
        var nodeId = "";
        var currentBbChipBet = 0f;
        foreach (var action in postflopNodeId.Split(":"))
        {
            nodeId += nodeId.Length != 0 ? ":" + action : action ?? "";
            var position = positions[idx];

            if (action == "f")
            {
                // The snapshot is taken before the seat is removed, so the folding node still
                // lists the folder with its chips.
                allNodes[nodeId] = chipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
                positions.RemoveAt(idx);
                if (idx >= positions.Count)
                    idx = 0;
                continue;
            }
            else if (action == "c")
            {
                // A c with no price on the street is a check and leaves the entries as they are.
                if (currentBbChipBet > 0)
                {
                    chipsOut[position][0] = currentBbChipBet - chipsOut[position][1];
                    chipsOut[position][1] = currentBbChipBet;
                }
            }
            else if (action[0] == 'b')
            {
                currentBbChipBet = float.Parse(action[1..]);
                chipsOut[position][0] = currentBbChipBet - chipsOut[position][1];
                chipsOut[position][1] = currentBbChipBet;
            }
            else
            {
                // check - reset bet
                currentBbChipBet = 0;
                // Every token other than f, c and b reaches this branch, so a turn or river card
                // segment also restarts the betting round at index 0.
                idx = 0;
                foreach (var chips in chipsOut.Values)
                    chips[1] = 0;
                allNodes[nodeId] = chipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
                continue;
            }

            // After a call or bet the turn passes to the next seat, wrapping to zero past the
            // last.
            idx++;
            if (idx > positions.Count - 1)
                idx = 0;

            allNodes[nodeId] = chipsOut.ToDictionary(x => x.Key, x => x.Value.ToList());
        }

        return allNodes;
    }

    /// <summary>
    /// Splits the id at the first run of three adjacent cards and picks one of three results: an id
    /// ending at the board gives the preflop survivors with [0, 0]; an id with action after the
    /// board gives the postflop entries keyed by the full upper-cased prefix; an id without a board
    /// gives the preflop replay. Only the preflop branch uses the blind and ante arguments.
    /// </summary>
    public static Dictionary<string, Dictionary<AbsolutePosition, List<float>>> GetPlayersChipsOut(string nodeId,
        int tableSize,
        float sbPreflopChips,
        float bbPreflopChips,
        float ante,
        StraddleType straddleType)
    {
        var cardPattern = "[AKQJTakqjt98765432][SDHCsdhc]";
        var pattern = cardPattern + cardPattern + cardPattern;
        // The pattern has no capture group, so the matched cards are dropped; example:
        // "r:0:f:c:AsKd7h:b4:c" splits into "r:0:f:c" and "b4:c" once the colons are trimmed.
        var parts = Regex.Split(nodeId, pattern, RegexOptions.IgnoreCase).Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim(':')).ToList();
        var preflopNodeId = parts[0];
        
        if (parts.Count == 1 && PokerHelper.CARD_REGEX.IsMatch(nodeId))
        {
            var positions = RemovePrefopFoldedPlayers(preflopNodeId, tableSize, straddleType);
            
            return new Dictionary<string, Dictionary<AbsolutePosition, List<float>>>
            {
                [nodeId] = positions.ToDictionary(x => x, _ =>
                {
                    var items = new List<float>();
                    items.Add(0);
                    items.Add(0);
                    return items;
                })
            };
        }

        if (parts.Count > 1)
        {
            var postflopNodeId = parts[1];
            var positions = RemovePrefopFoldedPlayers(preflopNodeId, tableSize, straddleType);
            positions = tableSize != 2 ? positions.OrderBy(x => (int)x).ToList() : new List<AbsolutePosition>(){AbsolutePosition.BB, AbsolutePosition.SB};
            var postflopActions = GetPlayersChipsOutPostflop(postflopNodeId, positions, tableSize, straddleType);
            // The greedy .+ takes everything up to and including the last three-card run, e.g.
            // "r:0:f:c:AsKd7h", which prefixes every postflop key.
            var preflop = Regex.Match(nodeId, ".+:" + pattern, RegexOptions.IgnoreCase).Value;
            
            var results = new Dictionary<string, Dictionary<AbsolutePosition, List<float>>>();
            foreach (var (nid, dicts) in postflopActions)
            {
                var fullNodeId = preflop + ":" + nid;
                // Keys here are upper-cased, e.g. "R:0:F:C:ASKD7H:B4", while the other two
                // branches keep the id's own case, so lookups must match the branch taken.
                results[fullNodeId.ToUpperInvariant()] = dicts;
            }
            
            return results;
        }

        return GetPlayersChipsOutPreflop(preflopNodeId, tableSize, sbPreflopChips, bbPreflopChips, ante, straddleType);
    }

    /// <summary>
    /// Returns the active players at current node in the node id
    /// </summary>
    /// <param name="nodeId">The node id to evaluate</param>
    /// <param name="tableSize">Number of players at the current table</param>
    /// <param name="straddleType">The straddle type</param>
    public static List<AbsolutePosition> GetActivePlayersAtNode(string nodeId, int tableSize,
        StraddleType straddleType)
    {
        return GetPositionInfoFromNodeId(nodeId, tableSize, straddleType).ActivePositions;
    }

    /// <summary>
    /// Returns the position to act based on the node id
    /// </summary>
    /// <param name="nodeId">Node Id to evaluate</param>
    /// <param name="tableSize">Number of players at the table</param>
    /// <param name="straddleType">The straddle type</param>
    /// <returns>Position to act or null if not active player left.</returns>
    public static AbsolutePosition? GetActingPlayerPosition(string nodeId, int tableSize,
        StraddleType straddleType)
    {
        return GetPositionInfoFromNodeId(nodeId, tableSize, straddleType).ActingPosition;
    }

    /// <summary>
    /// Combined Position info derived from NodeId
    /// </summary>
    /// <param name="nodeId">The node id to evaluate</param>
    /// <param name="tableSize">Number of players at the current table</param>
    /// <param name="straddleType">The straddle type</param>
    // ActivePositions - list of active players
    // ActingPosition - position to act based on the node id or null if no active players left.
    private static (List<AbsolutePosition> ActivePositions, AbsolutePosition? ActingPosition) GetPositionInfoFromNodeId(
        string nodeId, int tableSize, StraddleType straddleType)
    {
        // Walks the whole id and returns the seats still in plus whose turn it is. A segment with
        // more than one CARD_REGEX match reorders the seats into postflop order, and any segment
        // with a match restarts the turn at index 0. Folds remove the seat at the index without
        // advancing; every other acting token advances it. Example: three seats and "r:0:f" leave
        // two, with the originally second seat to act.
        var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
        var nodeActions = nodeId.Split(':');
        var index = 0;
        foreach (var action in nodeActions)
        {
            if (action is "r" or "0")
                continue;

            var cardCount = PokerHelper.CARD_REGEX.Matches(action).Count;
            if (cardCount > 1)
            {
                positions = tableSize != 2 ? positions.OrderBy(x => (int)x).ToList() : new List<AbsolutePosition>(){AbsolutePosition.BB, AbsolutePosition.SB};
            }
            
            if (cardCount > 0)
            {
                index = 0;
                continue;
            }

            // Wrapping here keeps the RemoveAt of a fold in range after the index has passed the
            // last seat.
            if (index >= positions.Count)
                index = 0;

            if (action == "f")
            {
                positions.RemoveAt(index);
                continue;
            }

            index++;
        }
        
        if (index >= positions.Count)
            index = 0;

        // With one seat or none left there is no actor, so null is returned alongside the list.
        var actingPos = positions.Count <= 1 ? (AbsolutePosition?)null : positions[index];
        return (positions, actingPos);
    }

    /// <summary>
    /// Returns positions who either acted or will act 
    /// </summary>
    /// <param name="nodeId">The node id to evaluate</param>
    /// <param name="tableSize">Number of players at the current table</param>
    /// <param name="straddleType">The straddle type</param>
    public static List<AbsolutePosition> PlayersWithActions(string nodeId, int tableSize,
        StraddleType straddleType)
    {
        // Lists the seat behind every preflop token except r and 0, stopping at the first card
        // segment. A seat appears once per action, so it repeats when it acts again, and folders
        // appear where they fold. Example: two seats and "r:0:c:b4:c" yield the first seat, the
        // second, then the first again.
        var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
        var result = new List<AbsolutePosition>();
        var nodeActions = nodeId.Split(':');
        var index = 0;
        foreach (var action in nodeActions)
        {
            if (action is "r" or "0")
                continue;

            if (PokerHelper.CARD_REGEX.IsMatch(action))
                break;

            if (index >= positions.Count)
                index = 0;

            result.Add(positions[index]);
            if (action == "f")
            {
                positions.RemoveAt(index);
                continue;
            }

            index++;
        }

        return result;
    }

    /// <summary>
    /// Returns the NodeType {Decision,End,Split} from the nodeId 
    /// </summary>
    /// <param name="nodeId">The node id to evaluate</param>
    /// <param name="startingStacks">Starting stacks. Must be in BBs</param>
    /// <param name="straddleType">The straddle type</param>
    public static NodeType GetNodeType(string nodeId, IList<float> startingStacks, float bbChipsPre, float bbChipsPost, StraddleType straddleType)
    {
        // Replays the id in big blinds and classifies where it stops. startingStacks[i] belongs to
        // the i-th seat from GetAbsolutePositions, and its length sets the table size. End is
        // returned when one seat remains or every remaining seat has nothing left; Decision when a
        // remaining seat hasn't acted this street or players still owe a response; otherwise
        // Split.
        nodeId = ConvertNodeIdToBbs(nodeId, bbChipsPre, bbChipsPost);
        
        var positions = PokerHelper.GetAbsolutePositions(startingStacks.Count, straddleType);
        var nodeActions = nodeId.Split(':');
        var playerChipsLeft = new Dictionary<AbsolutePosition, float>();
        for (var i = 0; i < positions.Count; i++)
        {
            playerChipsLeft.Add(positions[i], startingStacks[i]);
        }

        // playerChipsOut holds each seat's stack after its chips on the current street, computed
        // from playerChipsLeft, the stack at the street's start; at each card segment it becomes
        // the new playerChipsLeft.
        var playerChipsOut = playerChipsLeft.ToDictionary(x => x.Key, x => x.Value);
        var isActedUpon = new Dictionary<AbsolutePosition, bool>();
        foreach (var pos in positions)
        {
            isActedUpon.Add(pos, false);
        }

        var index = 0;
        var isPreFlop = true;
        // Bet numbers are in big blinds after the conversion, so the preflop price starts at 1.
        var currentBetSize = (float)1;
        // This counts players who still owe a response to the last bet: it starts at the seat
        // count minus one, a bet resets it to that, and each call or fold lowers it.
        var numberOfNonFoldedPlayers = positions.Count - 1;
        foreach (var na in nodeActions)
        {
            if (na[0] is 'r' or '0')
                continue;

            // A hand with one seat left ends as soon as the next token is reached, whatever it is.
            if (positions.Count == 1)
            {
                return NodeType.End;
            }

            if (index > positions.Count - 1)
                index = 0;

            // A card segment starts a new street: price 0, turn at index 0, postflop seat order,
            // every acted flag cleared, and each seat's remaining stack carried into
            // playerChipsLeft.
            if (PokerHelper.CARD_REGEX.IsMatch(na))
            {
                index = 0;
                currentBetSize = 0;
                isPreFlop = false;

                positions =
                    startingStacks.Count != 2 ? positions.OrderBy(x => (int)x).ToList() : new List<AbsolutePosition>(){AbsolutePosition.BB, AbsolutePosition.SB};

                foreach (var pos in positions)
                {
                    isActedUpon[pos] = false;
                    playerChipsLeft[pos] = playerChipsOut[pos];
                }

                continue;
            }

            // The folder leaves positions, playerChipsOut and isActedUpon, so the final acted and
            // all-in tests consider only seats still in; the index stays on the next player.
            if (na[0] == 'f')
            {
                numberOfNonFoldedPlayers--;
                var posToRemove = positions[index];
                playerChipsOut.Remove(posToRemove);
                positions.RemoveAt(index);
                isActedUpon.Remove(posToRemove);
                continue;
            }

            if (na[0] == 'b')
            {
                currentBetSize = float.Parse(na[1..]);

                // The bet number is the seat's total for the street, so the remaining stack is the
                // street-start stack minus it; a 100 big blind stack that bets b25 preflop has 75
                // left.
                var tmp = playerChipsLeft[positions[index]];
                playerChipsOut[positions[index]] = tmp - currentBetSize;
                isActedUpon[positions[index]] = true;
                numberOfNonFoldedPlayers = positions.Count - 1; // excluding raiser
            }
            else if (na[0] == 'c')
            {
                var position = positions[index];
                numberOfNonFoldedPlayers--;
                isActedUpon[position] = true;
                
                // A BB call while the price equals bbChipsPre closes the round by zeroing the
                // count and returns to the loop without advancing the index.
                if (isPreFlop && position == AbsolutePosition.BB && currentBetSize == bbChipsPre)
                {
                    // preflop check
                    numberOfNonFoldedPlayers = 0;
                    continue;
                }

                // With a price of zero, as after a card segment, a c is a check and the stack is
                // unchanged.
                if (currentBetSize > 0)
                {
                    var tmp1 = playerChipsLeft[position];
                    playerChipsOut[position] = tmp1 - currentBetSize;
                }
            }

            index++;
        }

        // game state 1:f:f:f:f:f:f:f:f:c
        if (positions.Count == 1)
            return NodeType.End;

        // The tests run in this order, so running out of chips only ends the hand once every seat
        // has acted and nobody owes a response.
        if (isActedUpon.Any(x => x.Value == false))
            return NodeType.Decision;

        if (numberOfNonFoldedPlayers > 0)
            return NodeType.Decision;

        // all-in
        if (playerChipsOut.All(x => x.Value == 0))
            return NodeType.End;

        return NodeType.Split;
    }

    /// <summary>
    /// Counts segments whose first character is a card rank; a board segment counts once however
    /// many cards it holds. Example: "r:0:c:c:AsKd7h:c:c:2c" has two such segments and is Turn;
    /// more than three throws ArgumentException.
    /// </summary>
    public static Street GetStreet(ReadOnlySpan<char> nodeId)
    {
        var streetId = 0;

        foreach (var segment in nodeId.Split(':'))
        {
            // Split yields ranges measured from the start of the span, so Start.Value and
            // End.Value are plain offsets for the slice.
            var segmentSpan = nodeId.Slice(segment.Start.Value, segment.End.Value - segment.Start.Value);
            if (IsCardSegment(segmentSpan))
                streetId++;
        }

        return streetId switch
        {
            0 => Street.Preflop,
            1 => Street.Flop,
            2 => Street.Turn,
            3 => Street.River,
            _ => throw new ArgumentException("Invalid node id", nameof(nodeId))
        };
    }

    /// <summary>
    /// Classifies the final token into a PlayerAction. A fold is detected from the last character
    /// alone; r, 0 and card segments yield null. A c is a Check or Call depending on the bets
    /// before it, and a b is a Raise preflop, or postflop a Bet for the street's first b and a
    /// Raise after, sized against the pot from GetPlayersChipsOut2.
    /// </summary>
    public static PlayerAction GetLastAction(ReadOnlySpan<char> nodeId, int tableSize, float sbChips, float bbChips, float ante, StraddleType straddleType)
    {
        if (nodeId[^1] is 'F' or 'f')
            return new PlayerAction(ActionType.Fold, 0, bbChips, 0, false);

        var lastSegment = nodeId[(nodeId.LastIndexOf(':') + 1)..];
        if (lastSegment[0] is '0' or 'r' || IsCardSegment(lastSegment))
            return null;

        var positions = PokerHelper.GetAbsolutePositions(tableSize, straddleType);
        var street = GetStreet(nodeId.ToString());
        // nodeParts[^1] is the text after the last CARD_REGEX match, the action on the current
        // street, used below to look for and count bets.
        var nodeParts = PokerHelper.CARD_REGEX.Split(nodeId.ToString());
        
        if (lastSegment[0] is 'C' or 'c')
        {
            if (street == Street.Preflop)
            {
                // Any b anywhere in a preflop id makes a c a Call.
                if (nodeId.Contains('b') || nodeId.Contains('B'))
                {
                    return new PlayerAction(ActionType.Call, 0, bbChips, 0, false);
                }

                // Without bets the caller's seat index is the colon count minus 2, counting every
                // token after r and 0; "r:0:c:c" has three colons, so the caller is positions[1],
                // and it is a Check only when that is the last seat.
                var actionBefore = nodeId.Count(':') - 2;
                return new PlayerAction(positions[actionBefore] == positions.Last() ? ActionType.Check : ActionType.Call,
                    0,
                    bbChips, 0, false);
            }

            // Postflop, a c is a Check when no b appears on the current street and a Call
            // otherwise.
            if (!nodeParts[^1].Contains('b'))
                return new PlayerAction(ActionType.Check, 0, bbChips, 0, false);

            return new PlayerAction(ActionType.Call, 0, bbChips, 0, false);
        }

        if (lastSegment[0] is 'B' or 'b')
        {
            var amountInBBs = float.Parse(lastSegment[1..^0]);
            var cur = nodeId[..nodeId.LastIndexOf(':')];
            // GetPlayersChipsOut2 runs on the full id but is read at cur, the prefix before this
            // bet, so the chips are those the bettor faced.
            var chipsOutCur = GetPlayersChipsOut2(nodeId.ToString(), tableSize, sbChips, bbChips, ante, straddleType)[cur.ToString()];

            var actingPos = GetActingPlayerPosition(cur.ToString(), tableSize, straddleType);
            var actingPosCur = chipsOutCur[actingPos.Value].CurrentStreet;
            // cost is what the bettor needed to call, pot counts only chips on the current street,
            // and the size is the amount beyond the call as a share of the pot after calling.
            // Example: three seats, ante 0, SB 1, BB 2, and a first actor at 0 betting b6 give
            // cost 2, pot 3 and (6 - 0 - 2) / (3 + 2) = 0.8.
            var cost = chipsOutCur.Where(p => p.Key != actingPos).Max(p => p.Value.CurrentStreet) - actingPosCur;
            var pot = chipsOutCur.Sum(p => p.Value.CurrentStreet);
            var sizePercent = (amountInBBs - actingPosCur - cost) / (pot + cost);
            
            // The count includes this bet, so postflop the street's first bet is a Bet and any
            // later one a Raise.
            var bets = nodeParts[^1].Count(c => c is 'B' or 'b');
            ActionType actionType = street != Street.Preflop ? (bets < 2 ? ActionType.Bet : ActionType.Raise): ActionType.Raise;
            return new PlayerAction(actionType, amountInBBs, bbChips, sizePercent, false);
        }
        
        return null;
    }
    
    /// <summary>
    /// Only the first character is checked, against ranks 2 to 9, A, J, K, Q and T in either case;
    /// the suit is not looked at, and an empty segment throws.
    /// </summary>
    private static bool IsCardSegment(ReadOnlySpan<char> segment)
    {
        return segment[0] is '2' or '3' or '4' or '5' or '6' or '7' or '8' or '9' or 'A' or 'J' or 'K' or 'Q' or 'T' or 'a' or 'j' or 'k' or 'q' or 't';
    }

    /// <summary>
    /// Returns the text of every CARD_REGEX match in order of appearance; an id without board
    /// segments gives an empty array.
    /// </summary>
    public static string[] GetBoardCards(string nodeId)
    {
        var matches = PokerHelper.CARD_REGEX.Matches(nodeId);

        var list = new List<string>();
        foreach (Match match in matches)
        {
            list.Add(match.Groups[0].Value);
        }

        return list.ToArray();
    }
    
    /// <summary>
    /// Preflop, returns the posted blinds, one ante per seat and the straddle posts; sb 1, bb 2,
    /// ante 0.25, six seats and Open give 1 + 2 + 1.5 + 4 = 8.5. Postflop, returns the sum of every
    /// seat's Total, folded seats included, at the first prefix of the latest street reached, which
    /// is the pot as that street began.
    /// </summary>
    public static float GetMainPot(string nodeId, int tableSize, float sbPreflopChips, float bbPreflopChips, float ante, StraddleType straddleType)
    {
        var straddleChips = straddleType switch
        {
            StraddleType.None => 0,
            StraddleType.Open => bbPreflopChips * 2,
            StraddleType.Under => bbPreflopChips * 2,
            StraddleType.Over => bbPreflopChips * 6
        };
        
        var totalPotForPreflop = sbPreflopChips + bbPreflopChips + (ante * tableSize) + straddleChips;
        if (GetStreet(nodeId) == Street.Preflop)
            return totalPotForPreflop;

        var nodeActions = nodeId.Split(':');
        // Prefixes are rebuilt as "r:0" plus each later token, so they match GetPlayersChipsOut2's
        // keys only when the id itself begins with "r:0".
        var currentNodeId = "r:0";
        // straddle holds the street whose starting pot was last taken; reaching a different street
        // replaces the pot with the sum at that prefix.
        var straddle = Street.Preflop;
        var chipsOut = GetPlayersChipsOut2(nodeId, tableSize, sbPreflopChips, bbPreflopChips, ante, straddleType);
        foreach (var action in nodeActions)
        {
            if (action is "r" or "0")
                continue;
            
            currentNodeId += ":" + action;
            var streetInNodeId = GetStreet(currentNodeId);
            if (streetInNodeId != Street.Preflop)
            {
                // Every postflop prefix is looked up, but only the first prefix of each new street
                // changes the result.
                var mainPot = chipsOut[currentNodeId].Values.Sum(x => x.Total);
                if (streetInNodeId != straddle)
                {
                    totalPotForPreflop = mainPot;
                    straddle = streetInNodeId;
                }
                
            }
        }
        
        return totalPotForPreflop;
    }
}
