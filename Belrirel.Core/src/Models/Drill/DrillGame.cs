/*
 * Runs one hand of a poker training drill against solver output, dealing cards, playing the
 * non-hero seats from their strategies and scoring the hero's choices. The constructor narrows the
 * candidate flops with the configured flop filter, and StartGame must run first: it loads the sim
 * pack, builds the solver, moves to the starting node and deals hole cards. Callers then alternate
 * NextGameStep, which plays villain actions and deals board cards, with SetHeroAction, which
 * scores the hero's pick and moves to the chosen node. The current node, the per-seat hole cards,
 * the dealer's removed cards and the last game state are shared by all of these steps.
 */
#region

using System.ComponentModel;
using System.Runtime.CompilerServices;
using Belrirel.Core.Data;
using Belrirel.Core.Models.Leaderboard;
using Belrirel.Core.Utilities;
using Microsoft.EntityFrameworkCore;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Serilog;

#endregion

namespace Belrirel.Core.Models.Drill;

/// <summary>
/// Raises PropertyChanged for HeroPosition, IsRecalculating, RecalcProgress and IsDownloadingSim so
/// bound views can follow the drill.
/// </summary>
public class DrillGame : INotifyPropertyChanged
{
    /// <summary>
    /// Board strings that passed the flop filter; GetFlopCards picks the dealt flop from these.
    /// </summary>
    private readonly Dictionary<string, double> _boards;
    private readonly CancellationTokenSource _cts = new();
    private readonly DrillConfiguration _drillConfig;
    private readonly IDbContextFactory<BelrirelDbContext> _dbContextFactory;
    private readonly Serilog.ILogger _logger = Log.ForContext<DrillGame>();
    private readonly DrillType _drillType;
    private AbsolutePosition _heroPosition;
    private readonly BelrirelSolverOptions _solverOptions;
    private readonly SimManagerFactory _simManagerFactory;
    private readonly SimManager _simManager;
    private bool _isRecalculating;
    /// <summary>
    /// A value of -1 means there is no progress to show; it is reset each time IsRecalculating
    /// changes.
    /// </summary>
    private float _recalcProgress = -1f;
    private BelrirelSolver? _belrirelSolver;
    /// <summary>
    /// The node the hand is at; StartDrill, SetHeroAction and NextGameStep replace it as the hand
    /// moves on.
    /// </summary>
    private Node? _currentNode;
    /// <summary>
    /// Held around the hole-card deal in StartGame.
    /// </summary>
    private SemaphoreSlim _playersCardsLock = new(1, 1);
    /// <summary>
    /// Tracks which cards have left the deck, so board cards and hole cards are never dealt twice.
    /// </summary>
    private readonly Dealer _dealer = new();
    /// <summary>
    /// Hole cards per seat; a seat's list is emptied when that player folds.
    /// </summary>
    private readonly Dictionary<AbsolutePosition, List<string>> _playersCards = new();
    /// <summary>
    /// Last result of GetGameState; SetHeroAction reads the hero's options from it and
    /// GetPlayerRange reads its node id.
    /// </summary>
    private GameState? _state;
    /// <summary>
    /// Collects one decision per hero action; created in StartGame.
    /// </summary>
    private DrillScoreHand? _drillScoreHand;
    private bool _isDownloadingSim;

    public DrillGame(DrillConfiguration drillConfig, DrillType drillType, BelrirelSolverOptions solverOptions,
        Dictionary<string, double> boards, SimManagerFactory simManagerFactory,
        IDbContextFactory<BelrirelDbContext> dbContextFactory)
    {
        _drillConfig = drillConfig;
        _drillType = drillType;
        _solverOptions = solverOptions;
        // A null board set becomes empty so the filter always receives a dictionary.
        boards = boards ?? new Dictionary<string, double>();
        var filteredBoards = FlopFilter.Filter(boards, drillConfig.FlopFilter.TopCard, drillConfig.FlopFilter.MidCard,
            drillConfig.FlopFilter.LowCard, drillConfig.FlopFilter.MaxTopMidDistance,
            drillConfig.FlopFilter.MaxMidLowDistance, drillConfig.FlopFilter.IncludeUnpaired,
            drillConfig.FlopFilter.IncludePaired, drillConfig.FlopFilter.IncludeTrips,
            drillConfig.FlopFilter.IncludeRainbow, drillConfig.FlopFilter.IncludeTwoTone,
            drillConfig.FlopFilter.IncludeMonotone);
        _boards = filteredBoards;
        _simManagerFactory = simManagerFactory;
        _simManager = simManagerFactory.Create();
        _dbContextFactory = dbContextFactory;
        // Set through the property so listeners are notified when the configured seat differs from
        // the default.
        HeroPosition = drillConfig.HeroPosition;
    }

    public AbsolutePosition HeroPosition
    {
        get => _heroPosition;
        set
        {
            if (_heroPosition == value) return;
            _heroPosition = value;
            OnPropertyChanged();
        }
    }

    public SimPack? SimPack => _belrirelSolver?.GetSimPack();

    public bool IsRecalculating
    {
        get => _isRecalculating;
        private set
        {
            if (_isRecalculating == value) return;

            _isRecalculating = value;
            OnPropertyChanged();
            // Any start or end of a recalculation clears the percentage, so a stale value from an
            // earlier run is not shown.
            RecalcProgress = -1;
        }
    }

    public float RecalcProgress
    {
        get => _recalcProgress;
        private set
        {
            if (_recalcProgress == value) return;

            _recalcProgress = value;
            OnPropertyChanged();
        }
    }

    public bool IsDownloadingSim
    {
        get => _isDownloadingSim;
        set
        {
            if (_isDownloadingSim == value) return;
            _isDownloadingSim = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Raised with true before board cards are dealt or loaded and with false once the new node is
    /// ready.
    /// </summary>
    public event Action<bool>? LoadingCards;

    /// <summary>
    /// The order matters: the solver and starting node must exist before hole cards are dealt,
    /// because SetPlayersCards asks which players are active at the current node.
    /// </summary>
    public async Task StartGame()
    {
        _logger.Verbose("Starting a drill game for {SimPack} with {DrillConfig} and {SolverOptions}.",
            _drillConfig.SimPackId, _drillConfig, _solverOptions);
        await using var dbContext = await _dbContextFactory.CreateDbContextAsync();
        // First throws if no sim pack has the configured id.
        var simPack = dbContext.SimPacks
                          .Include(p => p.DefaultRecalcConfiguration)
                          .ThenInclude(c => c.BettingConfigurations)
                          .Include(p => p.PreflopSimInfo)
                          .Include(p => p.PostflopSimInfos)
                          .First(p => p.Id == _drillConfig.SimPackId);

        _belrirelSolver = new BelrirelSolver(simPack, _solverOptions, _simManagerFactory);
        // Mirrors the solver's recalculation flag so views bound to the drill see it.
        _belrirelSolver.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(BelrirelSolver.IsRecalculating))
                IsRecalculating = _belrirelSolver.IsRecalculating;
        };
        _belrirelSolver.RecalcProgress.ProgressChanged += (_, e) =>
        {
            // Progress is scaled against the current node's total pot; a reported 50 with a pot of
            // 200 gives 25.
            if (_currentNode is not null) RecalcProgress = e / _currentNode.TotalPot * 100;
        };

        RecalcProgress = -1;
        // A blank forced node id starts the drill at the root, "r:0".
        var startingNodeId = string.IsNullOrWhiteSpace(_drillConfig.ForcedNodeId) ? "r:0" : _drillConfig.ForcedNodeId;
        await StartDrill(startingNodeId);
        _drillScoreHand = new DrillScoreHand
        {
            SimLibraryId = _drillConfig.SimPackLibraryId, SimPackId = simPack.Id,
            StartingEffStack = simPack.EffectiveStack
        };
        await _playersCardsLock.WaitAsync();
        try
        {
            await SetPlayersCards();
        }
        finally
        {
            _playersCardsLock.Release();
        }
    }

    /// <summary>
    /// Resets every seat to no cards, then deals each player active at the current node one combo
    /// weighted by their range there.
    /// </summary>
    private async Task SetPlayersCards()
    {
        foreach (var p in PokerHelper.GetAbsolutePositions(_belrirelSolver.GetSimPack().TableSize))
            _playersCards[p] = new List<string>();

        var positions =
            NodeId.GetActivePlayersAtNode(_currentNode.Id, _belrirelSolver.GetSimPack().TableSize,
                _belrirelSolver.GetStraddleType());
        var removedCards = _dealer.GetRemovedCards();
        foreach (var pos in positions)
        {
            var range = await _belrirelSolver.GetPlayerRangeAtNode(pos, _currentNode.Id);

            // In leaderboard drills, a hero outside the big blind loses the hands that preflop
            // always go all-in but have no other action worth at least 0.1 EV.
            if (pos == HeroPosition && _drillType == DrillType.LeaderBoard &&
                HeroPosition != AbsolutePosition.BigBlind)
            {
                // Builds the line where every seat ahead of the hero folds; a hero at index 2
                // gives "r:0:f:f".
                var heroPreLine = "r:0";

                var heroIndex = positions.IndexOf(HeroPosition);
                for (var i = 0; i < heroIndex; i++) heroPreLine += ":f";

                var strat = await _belrirelSolver.GetPlayerStrategy(heroPreLine, true);
                var allInOption = strat.FirstOrDefault(o => o.PlayerAction.Type == ActionType.AllIn);
                // Walks all 169 combo groups and only considers those the all-in option plays with
                // frequency exactly 1.
                if (allInOption is not null)
                    for (var index = 0; index < 169; index++)
                    {
                        var combo = PokerHelper.ComboGroupOrder[index];
                        if (allInOption.ComboGroupFrequencies[combo] != 1) continue;

                        var bestEv = strat.Where(o => o.PlayerAction.Type != ActionType.AllIn)
                            .Select(o => o.ComboGroupEvs[combo])
                            .MaxBy(x => x);

                        // The group stays if any non-all-in action reaches 0.1 EV; otherwise all
                        // of its combos are set to weight 0.
                        if (bestEv >= 0.1) continue;

                        var cards = PokerHelper.GetCombosFromComboGroup(combo);
                        foreach (var c in cards) range[c] = 0;
                    }
            }

            // Zeroes every combo that holds a card already out of the deck, such as flop cards
            // dealt in StartDrill, so no two seats share a card.
            foreach (var kv in range)
            {
                var s = kv.Key;
                var rangeCards = PokerHelper.GetCardsFromString(s);
                foreach (var card in rangeCards.Where(c => removedCards.Contains(c))) range[s] = 0;
            }

            // A copy, so the hero's preflop-hand filter leaves the range itself intact as a
            // fallback.
            var filteredRange = range.ToDictionary();
            if (pos == HeroPosition)
            {
                // Restricts the hero only when fewer than 169 groups are listed; a null list makes
                // the comparison false and leaves the range as is.
                if (_drillConfig.PreflopHands?.Count < 169)
                    foreach (var combo in PokerHelper.HandOrder)
                    {
                        var comboGroup = PokerHelper.GetComboGroupFromCombo(combo);
                        if (!_drillConfig.PreflopHands.Contains(comboGroup)) filteredRange[combo] = 0;
                    }
            }

            var cardsDealt = _dealer.DealComboFromWeightedRange(filteredRange);
            // If the filters leave nothing to deal, the unfiltered range is used so the seat still
            // gets cards.
            if (cardsDealt.Count == 0) cardsDealt = _dealer.DealComboFromWeightedRange(range);
            _playersCards[pos] = cardsDealt;
        }
    }

    /// <summary>
    /// Ids without a FLOP placeholder are fetched directly. Otherwise the id is rebuilt piece by
    /// piece, with FLOP, TURN and RIVER placeholders replaced by dealt cards; "r:0:c:FLOP" becomes
    /// "r:0", "r:0:c", then "r:0:c:" plus the flop.
    /// </summary>
    private async Task StartDrill(string startingNodeId)
    {
        _logger.Information("Starting drill game with node {NodeId}.", startingNodeId);
        if (!startingNodeId.Contains("FLOP"))
        {
            var startingNode = await _belrirelSolver!.GetNode(startingNodeId);
            _currentNode = startingNode;
            _logger.Information("Start drill complete. Returning node for {NodeId}.", startingNodeId);
            return;
        }

        _logger.Information("Building nodeid for drill game.");
        var npieces = startingNodeId.Split(':');
        string nodeId = "";
        foreach (var piece in npieces)
        {
            if (piece.Contains("FLOP", StringComparison.OrdinalIgnoreCase))
            {
                LoadingCards?.Invoke(true);
                var flopCards = GetFlopCards();
                nodeId += $":{flopCards}";
            }
            else if (piece.Contains("TURN", StringComparison.OrdinalIgnoreCase))
            {
                LoadingCards?.Invoke(true);
                var card = _dealer.DealCard();
                nodeId += $":{card}";
            }
            else if (piece.Contains("RIVER", StringComparison.OrdinalIgnoreCase))
            {
                LoadingCards?.Invoke(true);
                var card = _dealer.DealCard();
                nodeId += $":{card}";
            }
            else
            {
                // The first piece is added without a leading colon.
                nodeId += nodeId.Length == 0 ? piece : $":{piece}";
            }

            // Each prefix beginning with the root is fetched, so the current node follows the id
            // as it grows.
            if (nodeId.StartsWith("r:0"))
            {
                var startingNode = await _belrirelSolver!.GetNode(nodeId);
                _currentNode = startingNode;
            }
        }

        // Still null means no prefix began with "r:0", so no node was ever fetched.
        if (_currentNode is null)
        {
            Log.Error("Failed to build node for drill game.");
            throw new ApplicationException("Failed to build node for drill game.");
        }

        // Fetches the complete id after all placeholders are filled.
        var n = await _belrirelSolver!.GetNode(nodeId);
        _currentNode = n;
        LoadingCards?.Invoke(false);
    }

    /// <summary>
    /// Picks a random board from the filtered set and removes its cards from the dealer, so later
    /// hole-card deals avoid them.
    /// </summary>
    private string GetFlopCards()
    {
        var boards = _boards ?? SimManager.GetAvailableBoards(_belrirelSolver.GetSimPack().PostflopSimInfos.First());
        var boardCards = PokerHelper.ChooseRandomBoard(boards);
        _dealer.RemoveCards(boardCards);
        return boardCards;
    }

    /// <summary>
    /// The given node id must be one of the child ids in the current state's strategy; its index
    /// picks the hero's action, EV and frequency. Scores the choice, records a decision and then
    /// moves to that node.
    /// </summary>
    public async Task<HeroActionReport> SetHeroAction(string nodeId, int rng, DrillRngMode rngMode)
    {
        // NextGameStep reads this flag to allow its small blind redeal only before the hero has
        // acted.
        _hasHeroActed = true;
        // Pot expressed in big blinds.
        var pot = _currentNode.TotalPot / _belrirelSolver!.GetBbInchips()!.Value;
        if (_state is null)
        {
            Log.Error("Attempted to access game state before it was set for {NodeId}.", nodeId);
            throw new ApplicationException("Attempted to access game state before it was set.");
        }

        var heroActionOptions = _state.PlayerStrategy.Select(s => s.PlayerAction).ToList();
        var heroNodeIds = _state.PlayerStrategy.Select(s => s.NodeId).ToList();
        var chosenIndex = heroNodeIds.IndexOf(nodeId);
        var chosenAction = heroActionOptions[chosenIndex];
        var chosenActionLabel =
            chosenAction.ToString(_belrirelSolver!.SimFile.BigBlindInChips);
        var heroCards = _playersCards[_drillConfig.HeroPosition];
        var heroCardsString = string.Join("", heroCards);
        var heroStrat = await _belrirelSolver!.GetPlayerStrategy(_currentNode.Id, true);
        var villainStrat = await _belrirelSolver!.GetPlayerStrategy(_currentNode.Id, false);
        // EV of each action for the hero's exact combo, divided by the big blind in chips to give
        // big blinds.
        var evs = heroStrat.Select(o =>
                o.ComboEvs[heroCardsString] / _belrirelSolver.SimFile.BigBlindInChips)
            .ToList();
        var villainChosenEv =
            villainStrat.Select(o => o.ComboEvs[heroCardsString] / _belrirelSolver.SimFile.BigBlindInChips)
                .ToList()[chosenIndex];

        var bestEv = evs.MaxBy(o => o);

        var chosenEv = evs[chosenIndex];
        var chosenFreq = heroStrat[chosenIndex].ComboFrequencies[heroCardsString];

        // Turns the 0 to 100 roll into a fraction; in HigherIsAggressive mode it is inverted, so
        // 80 becomes 0.2.
        var rngDub = rngMode == DrillRngMode.HigherIsAggressive ? 100 - rng : (double)rng;
        rngDub /= 100;


        // The roll picks an action from the hero combo's frequencies, giving the action shown as
        // best.
        var gtoActionIndex = PokerHelper.ChooseAction(
            heroStrat.Select(s => s.ComboFrequencies[heroCardsString]).ToList(), rngDub);
        PlayerAction? gtoAction = null;
        try
        {
            gtoAction = heroActionOptions[gtoActionIndex];
        }
        catch (Exception)
        {
        }

        var report = new HeroActionReport
        {
            ChosenAction = chosenActionLabel ?? "",
            ChosenActionFreq = chosenFreq,
            BestAction = gtoAction!.ToString(_belrirelSolver.SimFile.BigBlindInChips) ?? "",
            ChosenActionEvDiff = (float)Math.Round(Math.Abs(bestEv - chosenEv), 2),
            ChosenActionEv = (float)Math.Round(villainChosenEv, 2),
            AvailableActions =
                heroActionOptions.Select(o => o.ToString(_belrirelSolver.SimFile.BigBlindInChips)).ToList(),
            AvailableActionFreqs = heroStrat
                .Select(s => s.ComboFrequencies[heroCardsString])
                .ToList(),
            AvailableActionEvs = evs
        };

        if (float.IsInfinity(report.ChosenActionEvDiff))
        {
            _logger.Error("EV diff was reported as infinity for {GameState} and {Node}", _state, _currentNode);
        }

        // Averages the EVs of every action except the one the roll picked; with no other action
        // the best EV is used.
        var otherEvs = heroActionOptions.Where(o => o != gtoAction)
            .Select(o => heroStrat[heroActionOptions.IndexOf(o)].ComboEvs[heroCardsString] /
                         _belrirelSolver.SimFile.BigBlindInChips)
            .ToList();
        var otherEvsAvg = otherEvs.Count != 0 ? otherEvs.Average() : bestEv;
        // Rates how well the chosen index matches the frequencies for the roll and mode given.
        var rngAccuracy = (float)BelrirelSolver.CalcRngAccuracy(heroStrat.Select(s => s.ComboFrequencies[heroCardsString])
            .ToList(), chosenIndex, rng, rngMode);
        var decision = new DrillScoreDecision
        {
            BestEv = bestEv,
            CurrentPot = pot,
            NumActions = heroActionOptions.Count,
            OtherEvsAvg = otherEvsAvg,
            RngAccuracy = rngAccuracy
        };
        _drillScoreHand.Decisions.Add(decision);
        // The move happens after scoring, so every figure above comes from the node where the hero
        // acted.
        var n = await _belrirelSolver!.GetNode(nodeId);
        _currentNode = n;
        return report;
    }

    public DrillScoreHand GetDrillScoreHand()
    {
        return _drillScoreHand;
    }

    private bool _hasHeroActed;

    /// <summary>
    /// An action node plays the acting seat's combo by its frequencies and moves to that child. A
    /// chance node with no board deals a flop from the sim's boards; one with a board deals a
    /// single card. Each branch ends by refreshing the game state.
    /// </summary>
    public async Task<GameState> NextGameStep()
    {
        AbsolutePosition? playerPosition;
        if (_currentNode.Type == NodeType.ActionNode)
        {
            playerPosition = _currentNode.ActingPlayerPosition!.Value;
            var cards = _playersCards[playerPosition.Value];
            var cardsString = string.Join("", cards);
            var villainStrat = await _belrirelSolver!.GetPlayerStrategy(_currentNode.Id, true);
            var betProbs = villainStrat.Select(o => o.ComboFrequencies[cardsString]).ToList();
            // Picks an action index from the combo's frequencies across the options.
            var actionIndex = PokerHelper.ChooseAction(betProbs);

            //If the hero is in the big blind and the small blind checks the flop, redeal the small blind's hole cards until it bets.
            if (actionIndex == 0 && _currentNode.Street == Street.Flop && !_hasHeroActed &&
                HeroPosition == AbsolutePosition.BigBlind)
            {
                // Applies only when the small blind is first to act on the flop, shown by no bet
                // or call in the node id.
                if (_currentNode.ActingPlayerPosition!.Value == AbsolutePosition.SmallBlind &&
                    !_currentNode.Id.Contains('b') && !_currentNode.Id.Contains('c'))
                {
                    var originalCards = cards;
                    // Up to 501 redraws are tried before giving up.
                    var iters = 0;
                    do
                    {
                        //Return cards and deal new ones.
                        _dealer.ReturnCards(cards);
                        // The returned cards are back in the deck, so the range is dealt from
                        // again with them available.
                        var fr = await _belrirelSolver.GetPlayerRangeAtNode(_currentNode.ActingPlayerPosition!.Value,
                            _currentNode.Id);
                        cards = _dealer.DealComboFromWeightedRange(fr);
                        cardsString = string.Join("", cards);
                        betProbs = villainStrat.Select(o => o.ComboFrequencies[cardsString]).ToList();
                        actionIndex = PokerHelper.ChooseAction(betProbs);
                        if (actionIndex > 0)
                        {
                            // Only a hand that bets replaces the small blind's stored cards.
                            _playersCards[_currentNode.ActingPlayerPosition!.Value] = cards;
                            break;
                        }

                        iters++;
                    } while (iters <= 500);

                    if (actionIndex == 0)
                    {
                        // No redrawn hand bet, so the small blind keeps its original hand.
                        _dealer.ReturnCards(cards);
                        _dealer.RemoveCards(originalCards);
                        cards = originalCards;
                        cardsString = string.Join("", cards);
                    }
                }
            }


            // Children are taken to be in the same order as the strategy options, so the action
            // index selects the child directly.
            var chosenChild = (await _belrirelSolver.GetNodeChildren(_currentNode.Id))[actionIndex];
            // A child id ending in 'f' is a fold; the folder's cards are cleared so they no longer
            // block board selection.
            if (chosenChild.Id.EndsWith('f')) _playersCards[playerPosition.Value].Clear();
            var n = await _belrirelSolver.GetNode(chosenChild.Id);
            _currentNode = n;
            return await GetGameState();
        }

        if (_currentNode.Type == NodeType.ChanceNode)
        {
            LoadingCards?.Invoke(true);
            // An empty board means this chance node deals the flop.
            if (_currentNode.Board.Count == 0)
            {
                // The postflop sim for this spot is the one whose preflop line equals the current
                // node id; without one, null is returned.
                var deal = _belrirelSolver.GetSimPack().PostflopSimInfos
                    .FirstOrDefault(s => s.PreflopLine == _currentNode.Id);
                if (deal is null)
                {
                    LoadingCards?.Invoke(false);
                    return null;
                }

                // Boards sharing a card with any hole cards are excluded, and one of the rest is
                // picked uniformly.
                var playersCards = _playersCards.SelectMany(p => p.Value).ToList();
                var possibleBoards = SimManager.GetAvailableBoards(deal)
                    .Where(b =>
                    {
                        var boardCards = PokerHelper.GetCardsFromString(b.Key);
                        var anyPlayerCards = playersCards.Any(c => boardCards.Contains(c));
                        return !anyPlayerCards;
                    }).ToList();
                var index = PokerHelper.Rng.Next(possibleBoards.Count);
                var newCardsString = possibleBoards.ElementAt(index).Key;
                var newCards = PokerHelper.GetCardsFromString(newCardsString);
                _dealer.RemoveCards(newCards);
                var flopNodeId = _currentNode.Id + ":" + newCardsString;
                var newNode = await _belrirelSolver!.GetNode(flopNodeId);
                _currentNode = newNode;

                //See if knowing the flop has killed any of the remaining combos in a players range, if so, end the drill
                foreach (var pos in _belrirelSolver.SimFile.ActivePlayerPositions)
                {
                    // A seat whose dealt combo has weight 0 in its range on this flop ends the
                    // hand as a terminal state.
                    playerPosition = pos;
                    var cards = string.Join("", _playersCards[playerPosition.Value]);
                    var range = await _belrirelSolver.GetPlayerRangeAtNode(playerPosition.Value, _currentNode.Id);
                    if (range[cards] <= 0)
                    {
                        Log.Information("Drill hand ended because {Position} does not have {Cards} in their range",
                            playerPosition, cards);
                        LoadingCards?.Invoke(false);
                        return new GameState(NodeType.TerminalNode);
                    }
                }

                LoadingCards?.Invoke(false);
                return await GetGameState();
            }

            LoadingCards?.Invoke(true);
            // Turn and river get one card from the dealer.
            var newCard = _dealer.DealCard();

            // If the recalc configuration has no betting configurations, the first stored one is
            // loaded and given to the solver before the next node is fetched; a null configuration
            // skips this.
            if (_solverOptions.RecalcConfiguration?.BettingConfigurations.Count == 0)
            {
                await using var dbContext = await _dbContextFactory.CreateDbContextAsync();

                var recalcConfig = dbContext.RecalcConfiguartions
                    .Include(c => c.BettingConfigurations)
                    .First();
                _solverOptions.RecalcConfiguration = recalcConfig;
                _belrirelSolver.SetOptions(_solverOptions);
            }

            // The next street's node id is the current id plus the new card.
            var nNode = await _belrirelSolver!.GetNode(_currentNode.Id + ":" + newCard);
            _currentNode = nNode;
            LoadingCards?.Invoke(false);
            return await GetGameState();
        }

        // Terminal and any other node types only refresh the state.
        if (_currentNode.Type == NodeType.TerminalNode)
        {
            return await GetGameState();
        }

        return await GetGameState();
    }

    /// <summary>
    /// Stores the result so SetHeroAction and GetPlayerRange work from the latest state.
    /// </summary>
    public async Task<GameState?> GetGameState()
    {
        var state = await _belrirelSolver!.GetGameState(_currentNode, _playersCards);
        _state = state;
        return _state;
    }

    /// <summary>
    /// Returns null until the solver and a game state exist; otherwise the player's combo-group
    /// range at the last state's node.
    /// </summary>
    public async Task<Dictionary<string, float>> GetPlayerRange(AbsolutePosition pos)
    {
        if (_belrirelSolver == null || _state == null)
            return null;
        return await _belrirelSolver.GetPlayerComboGroupRangeAtNode(pos, _state.NodeId);
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Cancels the token source and disposes the solver.
    /// </summary>
    public void EndGame()
    {
        _cts.Cancel();
        _belrirelSolver?.Dispose();
    }

    /// <summary>
    /// CallerMemberName fills in the calling property's name.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
