using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Drills;
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Scoring;
using Belrirel.Core.Shared;
using Belrirel.Core.Shared.Models;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Microsoft.Extensions.Logging;
using OpenTelemetry.Trace;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Dealer = Poker.Dealer;
using GameState = Poker.Solvers.UniversalSolver.GameState;
using PlayerAction = Poker.PlayerAction;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillGame : IDisposable
{
    private readonly DrillType _drillType;
    private readonly ISimManagerFactory _simManagerFactory;

    private readonly CancellationTokenSource _cts = new();
    private Channel<GameState> _gameStateChannel = Channel.CreateUnbounded<GameState>();
    private BelrirelSolver? _belrirelSolver;
    private readonly ISimManager _simManager;

    private readonly Dictionary<AbsolutePosition, List<string>> _playersCards = [];
    private readonly Dealer _dealer = new();

    private Node? _currentNode;
    private Node? _previousNode;
    private GameState? _gameState = null;

    private readonly ILogger _logger;
    private readonly DrillGameHistory _history = new();
    private readonly List<SpotDecisionMetrics> _scoringMetrics = [];

    private bool _isDisposed;

    public DrillGameConfiguration Configuration { get; }
    public AbsolutePosition HeroPosition { get; private set; }

    public DrillGame(DrillType drillType, DrillGameConfiguration configuration,
        ISimManagerFactory simManagerFactory, ILogger logger)
    {
        _drillType = drillType;
        Configuration = configuration;
        _simManagerFactory = simManagerFactory;
        _simManager = _simManagerFactory.Create();

        _logger = logger;

        _history.HeroPosition = Configuration.HeroPosition;
        _history.StartingNodeId = Configuration.ForcedNodeId;
        _history.PokerSimId = Configuration.PokerSimId;
        _history.SimLibraryId = Configuration.SimLibraryId;
    }

    public async Task StartGame(CancellationToken token)
    {
        var configJson = JsonSerializer.Serialize(Configuration);
        _logger.LogInformation("Starting a drill game for {PokerSim} with {DrillConfig}", Configuration.PokerSimId, configJson);

        if (token.IsCancellationRequested)
            return;

        Configuration.SolverOptions.FeatureContext = _drillType == DrillType.Leaderboard ? BelrirelFeature.LeaderboardDrills : BelrirelFeature.CustomDrills;
        _belrirelSolver = new(Configuration.PokerSim, Configuration.SolverOptions, _simManagerFactory);

        // Initialize the hands for each player to be Xx (masked cards).
        var positions =
            PokerHelper.GetAbsolutePositions(Configuration.PokerSim.TableSize, Configuration.PokerSim.StraddleType);

        foreach (AbsolutePosition position in positions)
            _playersCards[position] = ["Xx", "Xx"];

        // Start from the default node.
        var startingNodeId = string.IsNullOrWhiteSpace(Configuration.ForcedNodeId) ? "r:0" : Configuration.ForcedNodeId;
        _currentNode = await SkipToForcedNode(startingNodeId, _belrirelSolver, token);
        _gameState = await _belrirelSolver.GetGameState(_currentNode, _playersCards, token);

        if (_currentNode == null)
        {
            _logger.LogError("Failed to build a drill game starting at {NodeId}", startingNodeId);
            throw new InvalidOperationException("Failed to build a drill game");
        }

        HeroPosition = Configuration.HeroPosition;
        _scoringMetrics.Clear();
    }

    /// <summary>
    /// Rebuilds the forced id one segment at a time and fetches the node for each prefix. Street
    /// segments are replaced by freshly dealt board cards, so the dealer's removed cards stay in
    /// step with the path. An id of just "r" visits no segment, leaves node null and throws.
    /// </summary>
    private async Task<Node?> SkipToForcedNode(string startingNodeId, BelrirelSolver solver, CancellationToken token)
    {
        var nodeIds = startingNodeId.Split(':');

        var nodeId = "r";
        Node? node = null;
        foreach (var nodeToVisit in nodeIds)
        {
            if (nodeToVisit == "r")
                continue;

            if (nodeToVisit.Contains("FLOP", StringComparison.InvariantCultureIgnoreCase)
                || nodeToVisit.Contains("TURN", StringComparison.InvariantCultureIgnoreCase)
                || nodeToVisit.Contains("RIVER", StringComparison.InvariantCultureIgnoreCase))
            {
                var selectedCards = await ChooseBoardCards(nodeId, token);
                nodeId += $":{selectedCards}";
            }
            else
            {
                nodeId += nodeId.Length == 0 ? nodeToVisit : $":{nodeToVisit}";
            }

            node = await solver.GetNode(nodeId, token)!;
        }

        if (node == null)
            throw new InvalidOperationException("Failed to get node: " + startingNodeId);

        return node;
    }

    /// <summary>
    /// Ensures hero has cards, if they don't, they're dealt as such:
    /// If there's an RFI on the node, the hero will be dealt a hand with >99%
    /// If there's no RFI on the node, hero will be dealt from their opening range
    /// </summary>
    private async Task EnsureHeroHasCards(CancellationToken token)
    {
        if (_playersCards[HeroPosition][0] != "Xx")
            return;

        // A replay deals the recorded hand, and a drill may force the hero's cards.
        var forcedCards = ReplaySnapshot?.HeroCards ?? Configuration.ForcedHeroCards;
        if (forcedCards is { Count: 2 })
        {
            _dealer.RemoveCards(forcedCards.ToList());
            _playersCards[HeroPosition] = forcedCards.ToList();
            _history.HeroHand = string.Concat(forcedCards);
            _history.HeroCards = forcedCards.ToList();
            return;
        }

        var currentNodeStrategy = await _belrirelSolver!.GetPlayerStrategy(_currentNode!.Id, true, token);
        var allCombosRange = await _belrirelSolver.GetPlayerRangeAtNode(HeroPosition, _currentNode.Id, token);
        // A copy is taken before filtering, so the fallback below can restore the unfiltered
        // range.
        var originalAllCombosRange = allCombosRange.ToDictionary(x => x.Key, x => x.Value);
        
        var removedCards = _dealer.GetRemovedCards();

        var actionOpponentsFold = currentNodeStrategy.FirstOrDefault(o => o.PlayerAction.Type is ActionType.Fold);
        if (actionOpponentsFold is not null)
            foreach (var combo in actionOpponentsFold.ComboFrequencies)
            {
                var cards = combo.Key;
                var freq = combo.Value;
                var cardsInCombo = PokerHelper.GetCardsFromString(cards);

                // Combos that fold at least 99.99% of the time are dropped, along with combos that
                // use a card already dealt. The hero then holds a hand that continues in this
                // spot. This filtering happens only when the strategy has a fold option.
                if (freq > 0.9999 || cardsInCombo.Any(c => removedCards.Contains(c)))
                    allCombosRange[cards] = 0;
            }

        if (Configuration.PreflopHands?.Count > 0)
        {
            foreach (var combo in PokerHelper.HandOrder)
            {
                var comboGroup = PokerHelper.GetComboGroupFromCombo(combo);
                if (!Configuration.PreflopHands.Contains(comboGroup))
                    allCombosRange[combo] = 0;
            }    
        }

        // If after filtering all combos are 0,
        // we should go back to the original range.
        if (!allCombosRange.Any(h => h.Value > 0f)) 
            allCombosRange = originalAllCombosRange;

        var usedCombo = _dealer.DealComboFromWeightedRange(allCombosRange);
        _playersCards[HeroPosition] = usedCombo;
        _history.HeroHand = string.Join("", usedCombo);
        _history.HeroCards = usedCombo;
    }

    public async Task DealVillainCards(CancellationToken token)
    {
        var nodeIds = _currentNode!.Id.Split(':');

        // Remove the latest action. Otherwise handle 2 potential edge cases:
        // The node could be a board node, in which case the split is good.
        // The node could be tree root, in which case it doesn't exist anyway.
        var actionNodeIdIndex = nodeIds.Length - 1;

        // Drops the last id segment so the active players are the ones before the latest action.
        // Players who folded on that action still get dealt. The ranges themselves are read at the
        // current node.
        var actedPreviousNodeId = string.Join(":", nodeIds.Take(actionNodeIdIndex));

        var activePlayers = NodeId.GetActivePlayersAtNode(actedPreviousNodeId, Configuration.PokerSim.TableSize,
            Configuration.PokerSim.StraddleType);

        foreach (var player in activePlayers.Where(player => player != HeroPosition))
        {
            if (GetReplayVillainCards(player) is { } recordedCards)
            {
                _dealer.RemoveCards(recordedCards);
                _playersCards[player] = recordedCards;
                continue;
            }

            var villainRange = await _belrirelSolver!.GetPlayerRangeAtNode(player, _currentNode.Id, token);
            var dealtPlayerCombo = _dealer.DealComboFromWeightedRange(villainRange);
            _playersCards[player] = dealtPlayerCombo;
        }

        _history.VillainCards = GetRemainingVillainCards().Select(v => $"{v.Key}:{string.Concat(v.Value)}").ToList();
        // The game state is rebuilt so it shows the villain cards just dealt.
        _gameState = await _belrirelSolver!.GetGameState(_currentNode, _playersCards, token);
    }

    /// <summary>
    /// Plays the flow of the game until a hero decision
    /// This function should be called repeatedly until a node is encountered after which the hero needs to act.
    /// This function can't be called until the hero has performed their action.
    /// </summary>
    /// <returns>An empty list if the current node is a hero node, otherwise a list of game states.</returns>
    /// <exception cref="InvalidOperationException">Thrown if nodes are not found.</exception>
    public async Task<List<GameState>> PlayUntilHeroDecision(CancellationToken token)
    {
        if (_belrirelSolver == null)
            throw new InvalidOperationException("Cannot play until hero decision without a solver");
        if (_currentNode == null)
            throw new InvalidOperationException("Cannot play until hero decision without a current node");

        if (_currentNode.ActingPlayerPosition == HeroPosition)
        {
            // If the current node is a hero node, builds a hand and ends.
            await EnsureHeroHasCards(token);
            _gameState = await _belrirelSolver.GetGameState(_currentNode, _playersCards, token);
            // At a hero node, exactly one state is returned and no nodes are played.
            return [_gameState];
        }

        List<Node?> nodes = [];

        // When there's more than one action processed to construct game states...
        if (_currentNode.Id != _gameState?.NodeId)
        {
            // Add the node to the list of processed nodes.
            var node = await _belrirelSolver.GetNode(_currentNode.Id, token);
            nodes.Add(node);
        }

        while (_currentNode.ActingPlayerPosition != HeroPosition)
        {
            Node? nextNode = null;

            // Play decisions until hero has one to make.
            if (_currentNode!.Type is NodeType.Decision)
            {
                // Calls the villain logic, uses action filters etc. and gets a new action string.
                nextNode = await ChooseVillainAction(_currentNode, token);
            }
            else if (_currentNode.Type is NodeType.Chance)
            {
                // Chooses cards for road cards FOR drills Game state etc.
                var selectedCards = await ChooseBoardCards(_currentNode.Id, token);

                // If the cards are empty, then there's no boards for this node
                // in the current flop filter context. We must stop trying to
                // navigate on this branch, and return the game states.
                if (string.IsNullOrWhiteSpace(selectedCards))
                {
                    var prematureReturnGameStates = await GetGameStatesForNodes(nodes, token);
                    // A trailing null tells the caller that this branch has no board within the
                    // flop filter and play cannot go on.
                    prematureReturnGameStates.Add(null);
                    return prematureReturnGameStates;
                }
                
                var boardNodeId = _currentNode.Id + ":" + selectedCards;
                nextNode = await _belrirelSolver.GetNode(boardNodeId, token);
            }

            nodes.Add(nextNode);
            _currentNode = nextNode;

            // If we encountered a terminal node, end the flow now.
            if (nextNode!.Type is NodeType.Terminal)
            {
                await EnsureHeroHasCards(token);
                return await GetGameStatesForNodes(nodes, token);
            }
        }

        // If the current node is a hero node, ensure they have cards?
        if (_currentNode!.ActingPlayerPosition == HeroPosition)
            await EnsureHeroHasCards(token);

        // Return the game states for the played nodes.
        return await GetGameStatesForNodes(nodes, token);
    }

    private async Task<List<GameState>> GetGameStatesForNodes(List<Node?> nodes, CancellationToken token)
    {
        // Even with no nodes played, the caller gets one entry, which is null.
        if (nodes.Count == 0)
            return [null];

        List<GameState> gameStates = new(nodes.Count);
        foreach (var nextNode in nodes)
        {
            var gameState = await _belrirelSolver!.GetGameState(nextNode!, _playersCards, token);
            gameStates.Add(gameState);
        }

        // The last state becomes current, so GetGameState matches what was just returned.
        _gameState = gameStates.Last();
        return gameStates;
    }

    /// <summary>
    /// Gets the options from the strategy.
    /// </summary>
    public List<PlayerStrategyOption> GetHeroStrategy()
    {
        var playerStrategyOptions = _gameState!.PlayerStrategy
            .Select(o => new PlayerStrategyOption(
                o.PlayerAction.Amount,
                o.PlayerAction.BbInChips,
                o.PlayerAction.PercentOfPot,
                o.PlayerAction.Type,
                o.NodeId,
                "",
                o.PlayerAction.IsAllin))
            .ToList();

        PokerActionStyler.AssignColorsToActions(playerStrategyOptions);

        return playerStrategyOptions;
    }

    /// <summary>
    /// Evaluates the hero's decision, recording the ev loss scores for the test or use for drill scores.
    /// </summary>
    public async Task<DrillGameActionEvaluation> EvaluateHeroDecision(string nodeId, int randomNumber, RngMode rngMode)
    {
        var heroHand = string.Join("", _playersCards[HeroPosition]);
        var street = NodeId.GetStreet(nodeId);

        if (_gameState?.Board?.Count > 0)
            _history.Board = _gameState.Board.ToList();

        var actionOptions = await _belrirelSolver!.GetPlayerStrategy(_currentNode!.Id, true, _cts.Token);
        var betOptions = actionOptions
            .Where(o => o.PlayerAction.Type is ActionType.Bet or ActionType.Raise)
            .ToList();

        // EVs are stored in chips and divided by BbInChips to give big blinds. Example: 150 chips
        // with BbInChips 100 gives 1.5. A zero EV skips the division.
        var strategy = actionOptions.Select((o, i) => new
            {
                Ev = o.ComboEvs[heroHand] == 0 ? 0 : o.ComboEvs[heroHand] / o.PlayerAction.BbInChips,
                Frequency = o.ComboFrequencies[heroHand],
                Label = o.PlayerAction.ToString(),
                Action = o.PlayerAction,
                BetIndex = betOptions.IndexOf(o)
            })
            .ToList();

        var chosenOption = actionOptions.First(o => o.NodeId == nodeId);
        var chosenOptionindex = actionOptions.IndexOf(chosenOption);
        var chosenOptionEv = chosenOption.ComboEvs[heroHand] == 0
            ? 0
            : chosenOption.ComboEvs[heroHand] / chosenOption.PlayerAction.BbInChips;
        var chosenOptionFreq = chosenOption.ComboFrequencies[heroHand];

        var chosenActionLabel = chosenOption.PlayerAction.ToString();
        var chosenActionColor = PokerActionStyler.GetActionColor(chosenOption.PlayerAction.Type,
            betOptions.IndexOf(chosenOption), chosenOption.PlayerAction.IsAllin);

        // The same randomNumber and rngMode pick the solver's reference action here and are used
        // for accuracy below. This keeps the two consistent with each other.
        var optionIndex = ChooseAction(strategy.Select(x => (decimal)x.Frequency).ToList(), randomNumber, rngMode);

        var solverAction = strategy[optionIndex].Action;
        var solverActionEv = strategy[optionIndex].Ev;
        var solverActionLabel = strategy[optionIndex].Label;
        var solverActionColor = PokerActionStyler.GetActionColor(solverAction.Type, strategy[optionIndex].BetIndex,
            solverAction.IsAllin);

        var accuracy = BelrirelSolver.CalcRngAccuracy(actionOptions.Select(o => o.ComboFrequencies[heroHand]).ToList(), chosenOptionindex,
            randomNumber, rngMode);

        var actionFrequencies = strategy.Select(h => h.Frequency).ToList();
        var actionEvs = strategy.Select(h => h.Ev).ToList();

        var evaluation = CreateDrillGameActionEvaluation(
            nodeId, chosenActionLabel, chosenActionColor,
            solverActionLabel, solverActionColor,
            chosenOptionFreq, accuracy, solverActionEv, chosenOptionEv);

        var decimalFrequencies = actionFrequencies.Select(BelrirelSolver.FrequencyToDecimal).ToList();
        var mainActionIndex = decimalFrequencies.IndexOf(decimalFrequencies.Max());
        var (heroMadeHand, heroDrawHand) = SpotMetricsHelpers.EvaluateHeroHandClasses(heroHand, _gameState?.Board ?? []);
        var (nonLosingOptionCount, bestVsSecondBestEvDiffBb) = SpotMetricsHelpers.SummarizeOptionEvs(actionEvs);
        var heroPlayer = _gameState?.Players.FirstOrDefault(p => p.AbsolutePosition == HeroPosition);
        var bbInChips = _gameState?.BbInChips ?? chosenOption.PlayerAction.BbInChips;

        // The metrics 011's rater and hand scoring read: the hand stack is the sim's starting
        // stack, the decision stack what the hero has behind at this node.
        var scoreMetrics = new SpotDecisionMetrics
        {
            Street = street,
            PotSizeBb = (_gameState?.TotalPot ?? 0) / bbInChips,
            Accuracy = accuracy,
            RandomNumber = randomNumber,
            EvDiffBb = evaluation.EvBbDiff,
            SolverFrequency = chosenOptionFreq,
            HandStackSizeBb = Configuration.PokerSim.BiggestStack,
            DecisionStackSizeBb = (heroPlayer?.ChipsInStack ?? 0) / bbInChips,
            IsMainAction = mainActionIndex == chosenOptionindex,
            IsRngAction = optionIndex == chosenOptionindex,
            IsMajorityAction = DecisionRater.FindMajorityPlayIndex(decimalFrequencies) == chosenOptionindex,
            IsMinorityAction = DecisionRater.FindMinorityPlayIndices(decimalFrequencies).Contains(chosenOptionindex),
            ActionCount = actionOptions.Count,
            HasMajorityAction = DecisionRater.FindMajorityPlayIndex(decimalFrequencies) is not null,
            HasMinorityAction = DecisionRater.FindMinorityPlayIndices(decimalFrequencies).Count > 0,
            TimeToDecision = TimeSpan.Zero,
            ChosenActionType = chosenOption.PlayerAction.Type,
            HeroMadeHandValue = heroMadeHand,
            HeroDrawHandValue = heroDrawHand,
            NonLosingOptionCount = nonLosingOptionCount,
            BestVsSecondBestEvDiffBb = bestVsSecondBestEvDiffBb
        };
        evaluation = evaluation with { DecisionRating = DecisionRater.Rate(scoreMetrics).Rating };
        AddHeroDecision(scoreMetrics, chosenActionLabel, solverActionLabel, evaluation.EvBbDiff,
            evaluation.Accuracy, chosenOptionFreq < 0.005);
        return evaluation;
    }

    /// <summary>
    /// Records a scored hero decision at the current node: its metrics for the hand score and its
    /// row in the hand's history.
    /// </summary>
    private void AddHeroDecision(SpotDecisionMetrics scoreMetrics, string chosenActionLabel,
        string solverActionLabel, decimal evDiff, decimal accuracy, bool isIncorrect)
    {
        _scoringMetrics.Add(scoreMetrics);

        DrillHeroAction heroAction = new()
        {
            NodeId = _currentNode!.Id,
            PokerSimId = _history.PokerSimId,
            HeroAction = chosenActionLabel,
            SolverAction = solverActionLabel,
            EvDiff = evDiff,
            Accuracy = accuracy,
            IsIncorrect = isIncorrect,
            BoardSnapshot = _gameState?.Board.ToList() ?? [],
            IsFirstAttempt = _previousNode?.Id != _currentNode.Id
        };

        if (!Equals(_previousNode, _currentNode))
            _previousNode = _currentNode;

        _history.HeroActions.Add(heroAction);
    }

    private DrillGameActionEvaluation CreateDrillGameActionEvaluation(
        string nodeId, string chosenActionLabel, string chosenActionColor,
        string solverActionLabel, string solverActionColor,
        float chosenOptionFrequency, double accuracy, float solverActionEv, float chosenOptionEv)
    {
        // These are declared outside the try block so the log can show how far rounding got before
        // a failure.
        var roundedFrequency = 0f;
        var roundedAccuracy = 0d;
        var roundedDiff = 0f;

        try
        {
            roundedFrequency = MathF.Round(chosenOptionFrequency, 6);
            roundedAccuracy = Math.Round(accuracy, 6);
            roundedDiff = MathF.Round(solverActionEv - chosenOptionEv, 6);
            // EV loss is counted only when accuracy is zero. Any accuracy above zero scores no
            // loss. Otherwise the loss is the absolute EV gap in big blinds.
            var evLoss = accuracy > 0 ? 0 : Math.Abs((decimal)solverActionEv - (decimal)chosenOptionEv);

            return new DrillGameActionEvaluation
            {
                ChosenActionLabel = chosenActionLabel,
                ChosenActionColor = chosenActionColor,
                ChosenActionFrequency = (decimal)roundedFrequency,
                SolverActionLabel = solverActionLabel,
                SolverActionColor = solverActionColor,
                Accuracy = (decimal)accuracy,
                EvBbDiff = evLoss
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to create drill game action evaluation. Original values: nodeId={NodeId}, simLibraryId={SimLibraryId}, pokerSimId={PokerSimId}, choseActionLabel={ChosenActionLabel}, chosenOptionFrequency={ChosenOptionFrequency} (hex: {ChosenOptionFrequencyHex}), accuracy={Accuracy} (hex: {AccuracyHex}), actionEv={SolverActionEv} (hex: {SolverActionEvHex}), optionEv={ChosenOptionEv} (hex: {ChosenOptionEvHex}). Rounded values: roundedFreq={RoundedFrequency}, roundedAccuracy={RoundedAccuracy}, roundedDiff={RoundedDiff}",
                nodeId, Configuration.SimLibraryId, Configuration.PokerSimId, chosenActionLabel, chosenOptionFrequency, BitConverter.ToString(BitConverter.GetBytes(chosenOptionFrequency)), accuracy, BitConverter.ToString(BitConverter.GetBytes(accuracy)), solverActionEv, BitConverter.ToString(BitConverter.GetBytes(solverActionEv)), chosenOptionEv, BitConverter.ToString(BitConverter.GetBytes(chosenOptionEv)), roundedFrequency, roundedAccuracy, roundedDiff);
            
            return new DrillGameActionEvaluation
            {
                ChosenActionLabel = chosenActionLabel,
                ChosenActionColor = chosenActionColor,
                ChosenActionFrequency = 1,
                SolverActionLabel = solverActionLabel,
                SolverActionColor = solverActionColor,
                Accuracy = 1,
                EvBbDiff = 0
            };
        }
    }

    public DrillGameHistory GetHistory() => _history;

    public List<string> GetHeroHand() => _playersCards[HeroPosition];

    /// <summary>
    /// Picks an option index from frequencies using a roll from 1 to 100, read as a percentage. It
    /// walks the running total and stops at the first option whose total reaches the roll. Example:
    /// frequencies [0.2, 0.5, 0.3] and rng 60 give 0.6; the totals are 0.2 and then 0.7, so it
    /// returns 1. A roll of exactly 20 gives 0.2, which returns 0 because the bound is inclusive.
    /// </summary>
    public static int ChooseActionByRng(IList<decimal> strategy, int rng, RngMode rngMode) =>
        ChooseAction(strategy, rng, rngMode);

    public static int ChooseAction(IList<decimal> strategy, int rng, RngMode rngMode)
    {
        var rngFreq = (decimal)rng / 100;

        // In LowerIsAggressive mode the roll is mirrored, so rng 60 is read as 0.4. High rolls then
        // land on the early options.
        if (rngMode == RngMode.LowerIsAggressive)
            rngFreq = 1 - rngFreq;

        decimal sum = strategy.Sum();

        // Capping the roll at the sum makes it land inside the list when the frequencies add up to
        // less than 1. Otherwise it could run past every option.
        if (rngFreq > sum)
            rngFreq = sum;

        decimal cumulative = 0.0M;
        var count = strategy.Count;

        int i;
        for (i = 0; i < count; i++)
        {
            cumulative += strategy[i];

            if (rngFreq <= cumulative)
                break;
        }

        // Reached only when no running total met the roll, for example through decimal rounding.
        // The last option is used in that case.
        if (i == count)
            i = count - 1;

        return i;
    }

    /// <summary>
    /// Set the node to get the state for.
    /// </summary>
    public async Task<GameState?> SetHeroDecision(string nodeId)
    {
        _currentNode = await _belrirelSolver!.GetNode(nodeId, _cts.Token);
        _gameState = await _belrirelSolver.GetGameState(_currentNode, _playersCards, _cts.Token);
        return _gameState;
    }

    /// <summary>
    /// Gets the current game state.
    /// Usually the same as the last one returned from
    /// <see cref="PlayUntilHeroDecision"/>
    /// unless <see cref="SetHeroDecision"/> was called to manipulate the state for
    /// viewing in the Debug window.
    /// </summary>
    public async Task<GameState?> GetGameState() => _gameState;

    private async Task<string?> ChooseBoardCards(string nodeId, CancellationToken token)
    {
        if (_belrirelSolver == null)
            throw new InvalidOperationException("Cannot choose board cards without a solver");

        var street = NodeId.GetStreet(nodeId);
        if (street == Street.Preflop)
        {
            // On a preflop street node, the flop comes from the postflop sim whose preflop line
            // equals this node id.
            var postflopSimInfo = Configuration.PokerSim.PostflopSimInfos
                .FirstOrDefault(si => si.PreflopLine == nodeId);

            if (postflopSimInfo == null)
                return null; // This shouldn't happen, because it implies the sim isn't valid.

            var availableFlops = _simManager.GetAvailableFlops(postflopSimInfo);
            // A copy of every available flop is taken before the filter is applied, for the
            // fallback below.
            var availableFlopsInFilter = availableFlops.ToDictionary();

            var flopFilter = Configuration.FlopFilter;
            var filteredFlops = Poker.FlopFilter.Filter(availableFlops, flopFilter.TopCard, flopFilter.MidCard,
                flopFilter.LowCard, flopFilter.MaxTopMidDistance, flopFilter.MaxMidLowDistance,
                flopFilter.IncludeUnpaired, flopFilter.IncludePaired, flopFilter.IncludeTrips,
                flopFilter.IncludeRainbow, flopFilter.IncludeTwoTone, flopFilter.IncludeMonotone);

            // Filter cards that are already used on previous roads or by players.
            var usedCards = _dealer.GetRemovedCards();

            var filteredFlopsWithoutUsedCards =
                filteredFlops.Where(f => PokerHelper.GetCardsFromString(f.Key).All(c => !usedCards.Contains(c)))
                .ToDictionary(x => x.Key, x => (float)x.Value);
            
            var randomFlopCombo = _dealer.DealComboFromWeightedRange(filteredFlopsWithoutUsedCards);

            // Fallback. Consider the flop filter invalid and pick one that isn't used.
            if (randomFlopCombo.Count != 3)
            {
                filteredFlopsWithoutUsedCards = availableFlopsInFilter.Where(f => PokerHelper.GetCardsFromString(f.Key).All(c => !usedCards.Contains(c)))
                    .ToDictionary(x => x.Key, x => (float)x.Value);

                randomFlopCombo = _dealer.DealComboFromWeightedRange(filteredFlopsWithoutUsedCards);
            }

            // The dealt flop is removed from the deck so later turns, rivers and hands cannot
            // repeat its cards.
            _dealer.RemoveCards(randomFlopCombo);
            return string.Join("", randomFlopCombo);
        }

        // Turn or River
        var nodeCards = NodeId.GetBoardCards(nodeId);
        // For the turn or river, the board already on the node and every player's cards are taken
        // out first, so the new card cannot duplicate them.
        _dealer.RemoveCards(nodeCards.ToList());

        var playersCards = _playersCards.SelectMany(p => p.Value).ToList();
        _dealer.RemoveCards(playersCards);

        return _dealer.DealCard();
    }

    /// <summary>
    /// Each option's share of the acting villain's whole range at the node, summing to 1.
    /// </summary>
    private async Task<List<decimal>> WeighVillainStrategy(Node currentNode, List<PlayerActionOption> strategy,
        CancellationToken token)
    {
        // Calculate the relative frequency based on the range frequency and strategy frequency.
        var villainRange =
            await _belrirelSolver!.GetPlayerRangeAtNode((AbsolutePosition)currentNode.ActingPlayerPosition!, currentNode.Id,
                token);

        var strategyActionFrequencies = new List<decimal>();
        for (var i = 0; i < strategy.Count; i++)
        {
            PlayerActionOption actionOption = strategy[i];
            strategyActionFrequencies.Add(0);

            foreach (KeyValuePair<string, float> strategyFreq in actionOption.ComboFrequencies)
            {
                var (combo, frequency) = strategyFreq;
                // An action's weight is the sum, over combos, of the villain's range weight times
                // how often that combo takes the action. Each term is added without rounding.
                // Example: range 0.5 times frequency 0.37 adds 0.185.
                strategyActionFrequencies[i] += (decimal)(villainRange[combo] * frequency);
            }
        }

        var total = strategyActionFrequencies.Sum();

        // Normalises the weights so they sum to 1 before the roll.
        for (var i = 0; i < strategyActionFrequencies.Count; i++)
            strategyActionFrequencies[i] /= total;

        return strategyActionFrequencies;
    }

    private async Task<Node> ChooseVillainAction(Node currentNode, CancellationToken token)
    {
        List<PlayerActionOption> strategy = await _belrirelSolver!.GetPlayerStrategy(currentNode.Id, true, token);
        var strategyActionFrequencies = await WeighVillainStrategy(currentNode, strategy, token);

        var street = NodeId.GetStreet(currentNode.Id);
        var activePlayers = NodeId.GetActivePlayersAtNode(currentNode.Id, Configuration.PokerSim.TableSize, Configuration.PokerSim.StraddleType);
        var playersWithActions = NodeId.PlayersWithActions(currentNode.Id, Configuration.PokerSim.TableSize, Configuration.PokerSim.StraddleType);
        var isVillainAction = playersWithActions.Contains((AbsolutePosition)currentNode.ActingPlayerPosition!);
        var anyOptionIsFold = strategy.Any(o => o.PlayerAction.Type is ActionType.Fold);

        // Block preflop 3bets (so that dealt ranges become relevant).
        if ((street == Street.Preflop && activePlayers.Count == 2 && !isVillainAction) && anyOptionIsFold)
        {
            // Index 0 is zeroed, and the remaining weights are renormalised so they again sum to
            // 1.
            strategyActionFrequencies[0] = 0;
            var strategySum = strategyActionFrequencies.Sum();
            for (var i = 1; i < strategyActionFrequencies.Count; i++)
                strategyActionFrequencies[i] /= strategySum;
        }

        // Next's upper bound is exclusive, so this gives 1 to 100, the scale ChooseAction expects.
        var random = Random.Shared.Next(1, 101);
        var selectedAction = ChooseAction(strategyActionFrequencies, random, RngMode.HigherIsAggressive);
        return await _belrirelSolver.GetNode(strategy[selectedAction].NodeId, token);
    }

    /// <summary>
    /// Gets remaining villain cards, to display in the vertical slider panel.
    /// </summary>
    public Dictionary<AbsolutePosition, List<string>> GetRemainingVillainCards()
    {
        Dictionary<AbsolutePosition, List<string>> remainingVillains = new();
        foreach (var (position, cards) in _playersCards)
        {
            if (position == HeroPosition)
                continue;

            if (cards[0] == "Xx")
                continue;

            remainingVillains[position] = cards;
        }

        return remainingVillains;
    }

    public DrillHandScoreInfo GetHandScoreInfo(int currentStreak)
    {
        return DrillScoring.CalculateHandScore(_scoringMetrics, currentStreak);
    }

    public void Dispose()
    {
        // Dispose can be called more than once, and the solver is released only the first time.
        if (_isDisposed)
            return;
        
        _isDisposed = true;

        _belrirelSolver?.Dispose();
    }
}
