using Belrirel.Core.Drills;
using Belrirel.Core.Drills.Agents;
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Scoring;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using GameState = Poker.Solvers.UniversalSolver.GameState;
using PlayerAction = Poker.PlayerAction;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// The step engine the drill table drives: each <see cref="StepAsync"/> plays the sim up to the
/// next thing to show (a seat to act, a dealt board or the hand's end); the seat's agent picks an
/// option and <see cref="CommitDecisionAsync"/> plays it. Hero decisions are scored through
/// <see cref="DrillDecisionEvaluator"/> against the sim's strategy at the node.
/// </summary>
public partial class DrillGame
{
    private readonly Dictionary<AbsolutePosition, IDrillAgent> _agents = [];
    // The random numbers the hero's decisions were scored with, in order, for the replay snapshot.
    private readonly List<int> _heroRngs = [];
    private DrillStep.HandEnded? _handEnded;

    public DrillGame(DrillType drillType, DrillGameConfiguration configuration,
        ISimManagerFactory simManagerFactory, ILogger logger, RngMode rngMode, Guid sessionId,
        DrillReplaySnapshot? replaySnapshot = null)
        : this(drillType, configuration, simManagerFactory, logger)
    {
        RngMode = rngMode;
        ReplaySnapshot = replaySnapshot;
        _history.SessionId = sessionId;
        _history.DrillType = drillType;
    }

    public RngMode RngMode { get; }

    /// <summary>
    /// The recorded hand this game plays back; null for a live hand.
    /// </summary>
    public DrillReplaySnapshot? ReplaySnapshot { get; }

    public IDrillAgent HeroAgent => _agents[Configuration.HeroPosition];

    public GameState? CurrentGameState => _gameState;

    public void SetAgent(AbsolutePosition position, IDrillAgent agent) => _agents[position] = agent;

    /// <summary>
    /// Plays on from the current node to the next step. A decision node asks its seat's agent; a
    /// chance node deals the board and moves past it; the hand ends at a terminal node, when the
    /// hero has folded, at the drill's end point or where the sim has no solution to go on with.
    /// </summary>
    public async Task<DrillStep> StepAsync(CancellationToken token)
    {
        if (_handEnded != null)
            return _handEnded;

        try
        {
            var node = _currentNode ?? throw new InvalidOperationException("The drill game has not been started");
            var pokerSim = Configuration.PokerSim;
            var activePlayers = NodeId.GetActivePlayersAtNode(node.Id, pokerSim.TableSize, pokerSim.StraddleType);
            var heroHasActed = _history.HeroActions.Count > 0;
            _gameState ??= await _belrirelSolver!.GetGameState(node, _playersCards, token);

            if (!activePlayers.Contains(HeroPosition))
                return EndHand(DrillHandEndReason.HeroFolded);

            if (node.Type is NodeType.Terminal)
                return EndHand(activePlayers.Count == 1 ? DrillHandEndReason.OpponentsFolded : DrillHandEndReason.Showdown);

            if (heroHasActed && (Configuration.EndPoint == DrillEndPoint.FirstAction
                                 || (Configuration.EndPoint == DrillEndPoint.StreetEnd && node.Type is NodeType.Chance)))
                return EndHand(DrillHandEndReason.DrillEndpoint);

            if (node.Type is NodeType.Chance)
            {
                // Nobody left to bet: the board would only run out.
                var playersWithChips = _gameState.Players
                    .Count(p => activePlayers.Contains(p.AbsolutePosition) && p.ChipsInStack > 0);
                if (playersWithChips <= 1)
                    return EndHand(DrillHandEndReason.AllInRunout);

                var cards = GetReplayBoardCards(node.Id) ?? await ChooseBoardCards(node.Id, token);
                if (string.IsNullOrWhiteSpace(cards))
                {
                    // Only a preflop line can lack the postflop sim that deals its flop.
                    var reason = pokerSim.PostflopSimInfos.Count == 0 ? DrillHandEndReason.PreflopOnlyComplete
                        : activePlayers.Count > 2 ? DrillHandEndReason.NoMultiwayPostflopSims
                        : DrillHandEndReason.NoPostflopSims;
                    return EndHand(reason);
                }

                _currentNode = await _belrirelSolver!.GetNode(node.Id + ":" + cards, token);
                _gameState = await _belrirelSolver.GetGameState(_currentNode, _playersCards, token);
                return new DrillStep.BoardDealt(_gameState, NodeId.GetStreet(_currentNode.Id),
                    PokerHelper.GetCardsFromString(cards));
            }

            var position = node.ActingPlayerPosition!.Value;
            if (position == HeroPosition)
                await EnsureHeroHasCards(token);

            _gameState = await _belrirelSolver!.GetGameState(node, _playersCards, token);
            if (_gameState.Board.Count > 0)
                _history.Board = _gameState.Board.ToList();

            var strategy = await _belrirelSolver.GetPlayerStrategy(node.Id, true, token);
            var context = new DrillAgentDecisionContext(BuildOptions(strategy));
            int? predeterminedRng = null;
            if (position == HeroPosition)
            {
                // Replays and drills with forced numbers score each hero decision with a set roll.
                var forcedRngs = ReplaySnapshot?.Rngs ?? Configuration.ForcedRngs;
                if (forcedRngs.Count > _heroRngs.Count)
                    predeterminedRng = forcedRngs[_heroRngs.Count];
            }
            else
            {
                context = context with
                {
                    Node = node,
                    Strategy = strategy,
                    Weights = await WeighVillainStrategy(node, strategy, token),
                    Behavior = new OpponentBehaviorContext(pokerSim.TableSize, pokerSim.StraddleType,
                        Configuration.EndPoint, _history.HeroActions.Count, _belrirelSolver.PreflopSbInChips,
                        _belrirelSolver.PreflopBbInChips, _belrirelSolver.Ante)
                };
            }

            return new DrillStep.AgentToAct(_gameState, position, _agents[position], context, predeterminedRng, RngMode);
        }
        catch (SolverLoadException ex) when (ToFailureKind(ex.ApiError) is { } kind)
        {
            return new DrillStep.Failed(kind, ex.ApiError, ex, _gameState!);
        }
    }

    /// <summary>
    /// Plays the option the acting seat chose and moves the game to its node.
    /// </summary>
    public async Task<DrillStep> CommitDecisionAsync(DrillStrategyOption option, CancellationToken token)
    {
        var position = _currentNode!.ActingPlayerPosition!.Value;
        try
        {
            _currentNode = await _belrirelSolver!.GetNode(option.NodeId, token);
            _gameState = await _belrirelSolver.GetGameState(_currentNode, _playersCards, token);
            return new DrillStep.AgentActed(_gameState, position);
        }
        catch (SolverLoadException ex) when (ToFailureKind(ex.ApiError) is { } kind)
        {
            return new DrillStep.Failed(kind, ex.ApiError, ex, _gameState!);
        }
    }

    /// <summary>
    /// Scores the hero's choice at the current node against the sim's strategy for the hero's
    /// hand. Nothing is recorded; <see cref="RecordHeroDecision"/> does that.
    /// </summary>
    public async Task<DrillGameActionEvaluation> EvaluateHeroDecisionAsync(DrillStrategyOption chosenOption,
        int randomNumber, RngMode rngMode, TimeSpan timeToDecision, CancellationToken token)
    {
        var strategy = await _belrirelSolver!.GetPlayerStrategy(_currentNode!.Id, true, token);
        var heroPlayer = _gameState!.Players.First(p => p.AbsolutePosition == HeroPosition);
        var input = new DrillDecisionEvaluator.Input(strategy, string.Join("", _playersCards[HeroPosition]),
            chosenOption.NodeId, randomNumber, rngMode, timeToDecision, _gameState.TotalPot, _gameState.BbInChips,
            Configuration.PokerSim.BiggestStack, heroPlayer.ChipsInStack, _gameState.Board, Configuration.PokerSimId);

        return DrillDecisionEvaluator.Evaluate(input, overflow => _logger.LogError(overflow.Exception,
            "EV difference overflowed at {NodeId} for {ChosenAction}: solver EV {SolverEv}, chosen EV {ChosenEv}",
            overflow.NodeId, overflow.ChosenActionLabel, overflow.SolverEv, overflow.ChosenEv)).Evaluation;
    }

    /// <summary>
    /// Adds a scored hero decision to the hand's score and history.
    /// </summary>
    public void RecordHeroDecision(DrillGameActionEvaluation evaluation)
    {
        var metrics = evaluation.DecisionMetrics!;
        // A retry at the same node keeps the roll of the first attempt.
        if (_previousNode?.Id != _currentNode!.Id)
            _heroRngs.Add(metrics.RandomNumber ?? 0);

        AddHeroDecision(metrics, evaluation.ChosenActionLabel, evaluation.SolverActionLabel, evaluation.EvBbDiff,
            evaluation.Accuracy, !BelrirelSolver.IsSolverApproved(evaluation.ChosenActionFrequency));
        var heroAction = _history.HeroActions[^1];
        heroAction.DecisionRating = evaluation.DecisionRating;
        heroAction.DecisionMetrics = metrics;
        heroAction.Strategy = evaluation.HeroStrategy;
        heroAction.ChosenOption = evaluation.ChosenOption;
        heroAction.SolverOption = evaluation.SolverOption;
    }

    /// <summary>
    /// The hand as played up to <paramref name="endingNodeId"/>, enough to deal and play it again.
    /// </summary>
    public DrillReplaySnapshot BuildReplaySnapshot(string endingNodeId, RngMode rngMode) => new()
    {
        SimLibraryId = Configuration.SimLibraryId,
        PokerSimId = Configuration.PokerSimId,
        HeroPosition = HeroPosition,
        HeroCards = GetHeroHand().ToList(),
        VillainCards = GetRemainingVillainCards().Select(v => $"{v.Key}:{string.Concat(v.Value)}").ToList(),
        RngMode = rngMode,
        StartingNodeId = _history.StartingNodeId,
        EndingNodeId = endingNodeId,
        Rngs = _heroRngs.ToList()
    };

    public static int ChooseActionByHighestFrequency(IList<decimal> frequencies) =>
        frequencies.IndexOf(frequencies.Max());

    /// <summary>
    /// The solver's options in order; bets and raises carry their index among the sizes, the rest
    /// -1.
    /// </summary>
    public static List<DrillStrategyOption> BuildOptions(IList<PlayerActionOption> strategy)
    {
        var betOptions = strategy.Where(o => o.PlayerAction.Type is ActionType.Bet or ActionType.Raise).ToList();
        return strategy.Select(o => ToStrategyOption(o.PlayerAction, o.NodeId, betOptions.IndexOf(o))).ToList();
    }

    public static DrillStrategyOption ToStrategyOption(PlayerAction action, string nodeId, int betSizeIndex) =>
        new(action.ToString(action.BbInChips), action.Amount, action.BbInChips, action.PercentOfPot, action.Type,
            nodeId, action.IsAllin, betSizeIndex);

    private DrillStep.HandEnded EndHand(DrillHandEndReason reason)
    {
        _history.EndingNodeId = _currentNode!.Id;
        return _handEnded = new DrillStep.HandEnded(_gameState!, reason);
    }

    private static DrillFailureKind? ToFailureKind(ApiError? error) => error?.Kind switch
    {
        ApiErrorKind.Forbidden => DrillFailureKind.Paywall,
        ApiErrorKind.RateLimit => DrillFailureKind.RateLimited,
        ApiErrorKind.NotFound => DrillFailureKind.SimsNotFound,
        _ => null
    };

    /// <summary>
    /// In a replay, the cards dealt after <paramref name="nodeId"/> on the recorded line.
    /// </summary>
    private string? GetReplayBoardCards(string nodeId)
    {
        var endingNodeId = ReplaySnapshot?.EndingNodeId;
        if (endingNodeId is null || !endingNodeId.StartsWith(nodeId + ":"))
            return null;

        var cards = endingNodeId[(nodeId.Length + 1)..].Split(':')[0];
        _dealer.RemoveCards(PokerHelper.GetCardsFromString(cards));
        return cards;
    }

    private List<string>? GetReplayVillainCards(AbsolutePosition position) => ReplaySnapshot?.VillainCards
        .Select(v => v.Split(':'))
        .Where(v => v[0] == position.ToString())
        .Select(v => PokerHelper.GetCardsFromString(v[1]))
        .FirstOrDefault();
}
