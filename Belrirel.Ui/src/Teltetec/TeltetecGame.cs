/*
 * Steps a player through the hands of a Teltetec quiz. Each hand is replayed along the
 * colon-separated node path stored as its end node, pausing wherever the hero must choose.
 * NextHand selects a hand and resets the position to the root "r", and PlayUntilHeroDecision then
 * advances the node id, calling UpdateGameState to rebuild the table snapshot at each step.
 * EvaluateHeroAction scores an answer against the solver frequencies, rates it and records the
 * score, which GetScore averages together with scores restored by RestoreHandAnswers. The node id,
 * game state and score list are shared across these calls, so they must run as NextHand,
 * PlayUntilHeroDecision, then EvaluateHeroAction.
 */
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Core.Scoring;
using Belrirel.Core.Shared;
using Belrirel.Core.Solving;
using Belrirel.Ui.Shared.Teltetec;
using Belrirel.Ui.Shared.UserConfiguration;

using Microsoft.Extensions.Logging;

using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;


namespace Belrirel.Ui.Features.Teltetec;

public class TeltetecGame(TeltetecQuiz teltetecQuiz, ILogger<TeltetecGame> logger)
{
    private readonly TeltetecQuiz _teltetecQuiz = teltetecQuiz;
    private readonly ILogger<TeltetecGame> _logger = logger;

    private TeltetecHand _currentHand;
    private TeltetecGameState _gameState;
    /// <summary>
    /// -1 means no hand has been taken yet, so the first NextHand moves to index 0.
    /// </summary>
    private int _handIndex = -1;
    /// <summary>
    /// Colon-separated path of steps from the root "r". It is expected to be a prefix of the
    /// current hand's EndNodeId, since the remaining steps are found by cutting EndNodeId at this
    /// id's length.
    /// </summary>
    private string _currentNodeId = "r";

    /// <summary>
    /// Holds the score of every answered or restored decision across all hands. NextHand does not
    /// clear it.
    /// </summary>
    private readonly List<double> _scores = new();

    public TeltetecHand NextHand()
    {
        // Returns null once the last hand has been taken, and leaves the current hand and node
        // unchanged.
        if (_handIndex + 1 >= _teltetecQuiz.Hands.Count)
            return null;

        _handIndex++;
        _currentNodeId = "r";
        _gameState = null;
        _currentHand = _teltetecQuiz.Hands[_handIndex];
        return _currentHand;
    }

    /// <summary>
    /// This is a lazy iterator, so the node id only advances while the caller enumerates, and
    /// leaving the loop early keeps the position reached. For example, at "r" with EndNodeId
    /// "r:f:c:b2", the remainder ":f:c:b2" gives the steps f, c and b2, and a snapshot is yielded
    /// after each until one has hero options.
    /// </summary>
    public IEnumerable<TeltetecGameState> PlayUntilHeroDecision()
    {
        var nodeIdRemovedFromSolution = _currentHand.EndNodeId[_currentNodeId.Length..];
        var steps = nodeIdRemovedFromSolution.Trim(':').Split(':');

        foreach (var step in steps)
        {
            _currentNodeId += ":" + step;

            // An "r" step is appended to the node id but produces no snapshot.
            if (step == "r")
            {
                continue;
            }

            UpdateGameState();
            yield return _gameState;

            // Stops at the first node that needs a hero choice. The next call continues with the
            // steps after it.
            if (_gameState.HeroActionOptions.Count > 0)
            {
                yield break;
            }
        }
    }


    public bool IsHandFinished()
    {
        return _currentHand.EndNodeId == _currentNodeId;
    }

    /// <summary>
    /// Looks ahead without moving the node id, walking the remaining steps and returning false if
    /// any later node holds a hero decision with options. The current node is not checked, because
    /// the probe appends a step before each lookup.
    /// </summary>
    public bool WillCurrentDecisionFinishHand()
    {
        var remaining = _currentHand.EndNodeId[_currentNodeId.Length..].Trim(':');
        if (string.IsNullOrWhiteSpace(remaining))
        {
            return true;
        }

        var probeNodeId = _currentNodeId;
        foreach (var step in remaining.Split(':', StringSplitOptions.RemoveEmptyEntries))
        {
            probeNodeId += ":" + step;
            var probeDecision = _currentHand.HeroDecisions.FirstOrDefault(n => n.NodeId == probeNodeId);
            if (probeDecision?.ActionOptions is { Count: > 0 })
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// True only on the last hand once its whole path has been played.
    /// </summary>
    public bool IsTeltetecFinished()
    {
        return _handIndex + 1 >= _teltetecQuiz.Hands.Count && IsHandFinished();
    }

    /// <summary>
    /// Returns null when the current node is not a hero decision.
    /// </summary>
    public TeltetecHeroDecision GetHeroDecisionInfo()
    {
        return _currentHand.HeroDecisions.FirstOrDefault(n => n.NodeId == _currentNodeId);
    }

    /// <summary>
    /// UpdateGameState must already have run for the current node, because the acting player and
    /// pot are read from _gameState. The nodeId must match one of the options, or First throws.
    /// </summary>
    public TeltetecAnswerEvaluation EvaluateHeroAction(string nodeId)
    {
        var heroDecisionNode = GetHeroDecisionInfo();

        if (heroDecisionNode == null)
        {
            throw new InvalidOperationException("Hero decision node not found");
        }

        var chosenActionOption = heroDecisionNode.ActionOptions.First(a => a.NodeId == nodeId);
        var chosenIndex = heroDecisionNode.ActionOptions.IndexOf(chosenActionOption);

        var expectedScoreString = heroDecisionNode.ActionOptions.First(a => a.NodeId == heroDecisionNode.CorrectNodeId).Action.ToString(_currentHand.BbInChips);

        var playerActionString = chosenActionOption.Action.ToString(_currentHand.BbInChips);

        // Accuracy comes from the option frequencies, the chosen index and the decision's random
        // number, under the user's RngMode.
        var score = BelrirelSolver.CalcRngAccuracy
        (
            heroDecisionNode.ActionOptions.Select(o => o.Frequency).ToList(),
            chosenIndex,
            heroDecisionNode.RandomNumber,
            UserConfig.Settings.RngMode
        );

        // Hero's stack bb (before this decision) and pot bb. Used to compute depth and pot
        // per node. Stack is the actual acting player's stack, not the table deepest.
        var actingPlayer = _gameState.Players.First(p => p.IsActingPlayer);
        var deepestTableBb = _currentHand.StartingStacks.Max() / _currentHand.BbInChips;
        var heroStackBb = actingPlayer.ChipsInStack / _gameState.BbInChips;

        // The correct option always counts as 1.0 and any other choice counts as its accuracy
        // score; this value is what GetScore averages. The rating context below still receives the
        // raw score.
        double displayScore = heroDecisionNode.CorrectNodeId == nodeId ? 1.0 : score;
        _scores.Add(displayScore);

        var ratingContext = new TeltetecRatingContext(
            NodeId.GetStreet(_currentNodeId),
            _gameState.TotalPot,
            _gameState.Board,
            _currentHand.HeroHand,
            deepestTableBb,
            heroStackBb,
            score // rngAcc: what the user proved
        );

        // If rating throws, the answer is still returned as Unrated with no matches, and the error
        // is only logged.
        RngDecisionRating combined = new(DecisionRating.Unrated, []);
        try
        {
            combined = TeltetecRater.Rate(heroDecisionNode, chosenActionOption, ratingContext);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "Failed to rate Teltetec decision at node {NodeId} on {Date} on hand {Hand} with action {Action}",
                _currentNodeId, _teltetecQuiz.PublishDate, _handIndex, playerActionString);
        }

        return new TeltetecAnswerEvaluation(
            playerActionString,
            expectedScoreString,
            displayScore,
            combined.Rating,
            combined.BrilliantMatches,
            heroDecisionNode.QuickHit,
            heroDecisionNode.Explanation,
            heroDecisionNode.FullDeal,
            heroDecisionNode.ConceptUrls
        );
    }

    /// <summary>
    /// Rebuilds the table snapshot for _currentNodeId, passing blind sizes relative to a big blind
    /// of 1. The node id must contain a colon, because the parent id is cut at its last colon and a
    /// -1 index would throw on the bare root.
    /// </summary>
    public void UpdateGameState()
    {
        var noOfPlayers = _currentHand.StartingStacks.Count;
        var board = NodeId.GetBoardCards(_currentNodeId);
        var smallBlindBB = _currentHand.SbInChips / _currentHand.BbInChips;
        var anteBB = _currentHand.AnteInChips / _currentHand.BbInChips;
        var straddle = _currentHand.StraddleType;
        var nodeId = _currentNodeId;

        var playersChipsOut = NodeId.GetPlayersChipsOut2(nodeId, noOfPlayers, smallBlindBB, 1.0f, 0, straddle, 0);
        var actingPlayerPosition = NodeId.GetActingPlayerPosition(nodeId, noOfPlayers, straddle);
        // The previous actor is found by evaluating the parent node, which is the id without its
        // last step.
        var formerActingPlayer = NodeId.GetActingPlayerPosition(
            nodeId[..nodeId.LastIndexOf(':')],
            noOfPlayers, straddle
        );


        var positions = PokerHelper.GetAbsolutePositions(noOfPlayers, straddle);
        var activePlayersAtNode = NodeId.GetActivePlayersAtNode(nodeId, noOfPlayers, straddle);

        var players = new List<TeltetecGamePlayer>();

        for (int i = 0; i < positions.Count; i++)
        {
            var position = positions[i];
            var chipsInStack = _currentHand.StartingStacks[i];
            // CurrentStreet is what the player has put in on this street. Total, subtracted below
            // along with the ante, is what they have put in over the whole hand.
            var chipsOut = playersChipsOut[nodeId][position].CurrentStreet;

            chipsInStack -= playersChipsOut[nodeId][position].Total;
            chipsInStack -= anteBB;

            var cards = activePlayersAtNode.Contains(position) ? PokerHelper.GetCardsFromString(_currentHand.HeroHand) : [];

            // Heads-up, the small blind holds the dealer button; otherwise the button seat does.
            players.Add(new TeltetecGamePlayer
            {
                Name = position.ToString(),
                AbsolutePosition = position,
                ChipsInStack = chipsInStack,
                ChipsOut = chipsOut,
                IsDealer = (noOfPlayers == 2 && position == AbsolutePosition.SB)
                || position == AbsolutePosition.BTN,
                IsActingPlayer = actingPlayerPosition == position,
                Cards = cards
            });
        }

        var heroDecision = _currentHand.HeroDecisions.FirstOrDefault(n => n.NodeId == _currentNodeId);
        var mainPot = NodeId.GetMainPot(nodeId, noOfPlayers, smallBlindBB, 1, anteBB, straddle);
        var totalPotBb = TeltetecRater.TotalPotBb(nodeId, _currentHand);


        var lastAction = NodeId.GetLastAction(nodeId, noOfPlayers, smallBlindBB, 1.0f, anteBB, straddle);

        int? randomNumber = null;

        if (heroDecision != null)
        {
            // HigherIsAggressive shows the number as is; other modes show 100 minus it, so 30 becomes
            // 70.
            randomNumber = UserConfig.Settings.RngMode == RngMode.HigherIsAggressive ? heroDecision.RandomNumber : 100 - heroDecision.RandomNumber;
        }

        // HeroActionOptions is empty when no hero decision sits at this node, which lets
        // PlayUntilHeroDecision keep advancing.
        _gameState = new TeltetecGameState
        {
            NodeId = _currentNodeId,
            Players = players,
            Board = board.ToList(),
            MainPot = mainPot,
            TotalPot = totalPotBb,
            BbInChips = 1.0f,
            ActingPlayerPosition = actingPlayerPosition,
            HeroActionOptions = heroDecision?.ActionOptions ?? [],
            LastActingPlayer = formerActingPlayer,
            LastAction = lastAction,
            RandomNumber = randomNumber
        };
    }

    /// <summary>
    /// Returns an empty string when there is no hero decision here or it has no intro.
    /// </summary>
    public string GetDecisionIntro => GetHeroDecisionInfo()?.Intro ?? "";

    /// <summary>
    /// Which row counts as last depends on the order of userAnswers. A null sequence is treated as
    /// empty.
    /// </summary>
    public IReadOnlyList<TeltetecUserAnswer> RestoreHandAnswers(TeltetecHand hand, IEnumerable<TeltetecUserAnswer> userAnswers)
    {
        // Only count rows for the current hand, and take the most recent row per decision node.
        var answersOfHand = (userAnswers ?? [])
            .Where(a => a.TeltetecHandId == hand.Id)
            .GroupBy(a => a.DecisionNodeId)
            .Select(g => g.Last())
            .ToList();

        // The restored scores are added to _scores, so restoring the same hand twice counts its
        // answers twice in GetScore.
        _scores.AddRange(answersOfHand.Select(a => a.Score));
        return answersOfHand;
    }

    /// <summary>
    /// Mean of all recorded scores; for example, 1.0 and 0.5 give 0.75. Enumerable.Average throws
    /// when nothing has been scored yet.
    /// </summary>
    public double GetScore()
    {
        return _scores.Average();
    }

}
