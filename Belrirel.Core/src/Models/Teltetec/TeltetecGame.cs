/*
 * Runs a quiz one hand at a time. NextHand picks the next hand and resets the position to the root
 * node "r". PlayUntilHeroDecision replays that hand's recorded path one action at a time, builds a
 * table snapshot after each step, and stops once the hero has choices. At that point the caller
 * scores a pick with EvaluateHeroAction and then resumes replay. The hero's pick never changes the
 * path, which always follows EndNodeId. Apart from NextHand and GetScore, every call needs
 * NextHand to have returned a hand first.
 */
using Belrirel.Core.Models.Drill;
using Belrirel.Core.Utilities;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Core.Models.Teltetec;

public class TeltetecGame(TeltetecQuiz teltetecQuiz)
{
    /// <summary>
    /// -1 means no hand is selected yet, so the first NextHand call moves to index 0.
    /// </summary>
    private int _handIndex = -1;
    private TeltetecHand? _currentHand;
    /// <summary>
    /// Colon-separated action path from the root "r". While replaying, it is always a prefix of the
    /// current hand's EndNodeId.
    /// </summary>
    private string _currentNodeId = "r";
    private TeltetecGameState? _gameState;
    /// <summary>
    /// Holds one entry per evaluated hero decision, across all hands of the quiz.
    /// </summary>
    private List<double> _scores = [];

    public TeltetecHand? NextHand()
    {
        // Past the last hand this returns null and leaves the current hand and node untouched.
        if (_handIndex + 1 >= teltetecQuiz.Hands.Count)
        {
            return null;
        }

        _handIndex++;
        _currentNodeId = "r";
        _gameState = null;
        _currentHand = teltetecQuiz.Hands[_handIndex];
        return _currentHand;
    }

    public IEnumerable<TeltetecGameState> PlayUntilHeroDecision()
    {
        // Takes the part of EndNodeId not yet replayed. Example: with EndNodeId "r:a:b" and
        // current node "r", the suffix ":a:b" is trimmed to "a:b" and split into a and b.
        var actions = _currentHand!.EndNodeId[_currentNodeId.Length..].Trim(':').Split(':');
        // Iteration is lazy: the node id advances only as far as the caller enumerates.
        foreach (var action in actions)
        {
            _currentNodeId += ":" + action;
            // A token of "r" is still added to the node id but produces no snapshot.
            if (action == "r")
            {
                continue;
            }

            UpdateGameState();
            yield return _gameState!;
            // Stopping here leaves the node id on the hero's decision node, which
            // GetHeroDecisionInfo and EvaluateHeroAction look up. The next call resumes with the
            // following recorded action.
            if (_gameState!.HeroActionOptions.Count > 0)
            {
                yield break;
            }
        }
    }

    public bool IsHandFinished()
    {
        return _currentHand!.EndNodeId == _currentNodeId;
    }

    public bool IsTeltetecFinished()
    {
        return _handIndex + 1 >= teltetecQuiz.Hands.Count && IsHandFinished();
    }

    public TeltetecHandDecisionNode? GetHeroDecisionInfo()
    {
        // Matches on the full node id and returns null when the hero does not act at this node.
        return _currentHand!.HeroNodes.FirstOrDefault(n => n.NodeId == _currentNodeId);
    }

    public TeltetecAnswerEvaluation EvaluateHeroAction(string nodeId, DrillRngMode rngMode)
    {
        var heroDecisionNode = GetHeroDecisionInfo();
        if (heroDecisionNode == null)
        {
            throw new InvalidOperationException("Hero decision node not found");
        }

        // First throws if nodeId is not one of this node's options.
        var chosenActionOption = heroDecisionNode.ActionOptions.First(a => a.NodeId == nodeId);
        var chosenActionIndex = heroDecisionNode.ActionOptions.IndexOf(chosenActionOption);
        var correctActionString = heroDecisionNode.ActionOptions.FirstOrDefault(a => a.NodeId == heroDecisionNode.CorrectNodeId)!.Action
            .ToString(1f);
        var chosenActionString = chosenActionOption.Action.ToString(1f);
        // The correct option scores 1. Any other pick gets the partial credit that CalcRngAccuracy
        // derives from the option frequencies, the pick's index, the node's random number and the
        // RNG mode.
        double answerScore = heroDecisionNode.CorrectNodeId == nodeId ? 1 : 
            Solving.BelrirelSolver.CalcRngAccuracy(heroDecisionNode.ActionOptions.Select(o => o.Frequency).ToList(), 
                chosenActionIndex, heroDecisionNode.RandomNumber, (Shared.RngMode)rngMode);
        _scores.Add(answerScore);
        return new TeltetecAnswerEvaluation(chosenActionString, correctActionString, answerScore, heroDecisionNode.Explanation);
    }

    public void UpdateGameState()
    {
        var numPlayers = _currentHand!.StartingStacks.Count;
        var boardCards = NodeId.GetBoardCards(_currentNodeId);

        // Amounts are rescaled to big blinds so the NodeId helpers below can run with a big blind
        // of 1. Example: a small blind of 50 chips with a big blind of 100 gives sb 0.5.
        var sb = _currentHand.SbInChipsPreflop / _currentHand.BbInChipsPreflop;
        var ante = _currentHand.AnteInChips / _currentHand.BbInChipsPreflop;
        var straddleType = _currentHand.StraddleType;

        var prettyNodeId = NodeId.ConvertNodeIdToBbs(_currentNodeId, _currentHand.BbInChipsPreflop,
            _currentHand.BbInChipsPostflop);
        var chipsOut = NodeId.GetPlayersChipsOut2(
            prettyNodeId, numPlayers,
            sb, 1f, ante, straddleType);

        var actingPlayerPosition = NodeId.GetActingPlayerPosition(
            prettyNodeId, numPlayers, straddleType);
        // Cutting the last action off the node id gives the previous node, and its acting player
        // is the one who just acted.
        var lastActingPlayerPosition = NodeId.GetActingPlayerPosition(
            prettyNodeId[..prettyNodeId.LastIndexOf(':')], numPlayers, straddleType);
        var street = NodeId.GetStreet(prettyNodeId);
        
        var allPlayers = PokerHelper.GetAbsolutePositions(numPlayers, straddleType);
        var activePlayers = NodeId.GetActivePlayersAtNode(prettyNodeId, numPlayers, straddleType);
        
        var gamePlayers = new List<TeltetecGamePlayer>();
        // Index i pairs StartingStacks[i] with the i-th position, so the stacks must follow
        // GetAbsolutePositions order.
        for (int i = 0; i < allPlayers.Count; i++)
        {
            var player = allPlayers[i];
            // The stack left is the starting stack in big blinds minus all chips put in on every
            // street. ChipsOut shows only this street's chips minus the ante.
            var chipsInStack = _currentHand.StartingStacks[i] / _currentHand.BbInChipsPreflop;
            double chipsOutCurrStreet = chipsOut[prettyNodeId][player].CurrentStreet;
            chipsInStack -= chipsOut[prettyNodeId][player].Total;

            var cards = activePlayers.Contains(player)
                ? PokerHelper.GetCardsFromString(_currentHand.HeroHand)
                : [];
            gamePlayers.Add(new TeltetecGamePlayer()
            {
                Name = player.ToString(),
                AbsolutePosition = player,
                ChipsInStack = (float)chipsInStack,
                ChipsOut = (float)chipsOutCurrStreet - ante,
                IsDealer = numPlayers == 2 && player == AbsolutePosition.BTN ||
                           player == AbsolutePosition.SB,
                IsActingPlayer = actingPlayerPosition == player,
                Cards = cards
            });
        }

        var decisionNode = _currentHand.HeroNodes.FirstOrDefault(n => n.NodeId == _currentNodeId);
        var mainPot = NodeId.GetMainPot(
            prettyNodeId, numPlayers,
            sb, 1, ante, straddleType
        );
        var currentStreetBetsTotal = chipsOut[prettyNodeId].Values.Sum(p => p.CurrentStreet);
        // Preflop the pot is only this street's bets. Later it is the main pot plus this street's
        // bets, e.g. a main pot of 6.5 plus 3 bet gives 9.5.
        var totalPot = street == Street.Preflop ? currentStreetBetsTotal : mainPot + currentStreetBetsTotal;
        
        var lastAction = NodeId.GetLastAction(
            prettyNodeId, numPlayers, sb, 
            1, ante, straddleType);
        // When the hero has no decision here, RandomNumber is -1 and HeroActionOptions is empty,
        // and that empty list is what lets PlayUntilHeroDecision continue.
        _gameState = new TeltetecGameState()
        {
            NodeId = _currentNodeId,
            Players = gamePlayers,
            Board = boardCards.ToList(),
            MainPot = mainPot,
            TotalPot = totalPot,
            BbInChips = 1,
            ActingPlayerPosition = actingPlayerPosition,
            HeroActionOptions = decisionNode?.ActionOptions ?? [],
            LastActingPlayer = lastActingPlayerPosition,
            LastAction = lastAction,
            RandomNumber = decisionNode?.RandomNumber ?? -1
        };
    }

    public double GetScore()
    {
        // Average throws on an empty list, so at least one EvaluateHeroAction call must come
        // first.
        return _scores.Average();
    }
}
