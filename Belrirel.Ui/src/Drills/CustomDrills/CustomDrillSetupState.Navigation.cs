using Belrirel.Results;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Belrirel.Core.Drills;
using Poker.Solvers;
using Poker.Solvers.UniversalSolver;
using Serilog;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class CustomDrillSetupState
{
    /// <summary>
    /// Ignored while inactive, so a hidden setup never navigates.
    /// </summary>
    [RelayCommand]
    private async Task NavigateToNode(string nodeId, CancellationToken token = default)
    {
        if (IsActive)
        {
            await NavigateToNodeInternal(nodeId, token);
        }
    }

    private Task<IReadOnlyDictionary<string, float>> ComputePreflopFrequenciesAsync(string parentNodeId)
    {
        if (!_hasNavigationSim)
        {
            // Frequencies are asked for only once UpdateSolver has given the source a sim.
            throw new InvalidOperationException("Cannot compute preflop frequencies before a sim is selected.");
        }

        return _navigation.GetPreflopFrequenciesAsync(parentNodeId);
    }

    private async Task NavigateToNodeInternal(string nodeId, CancellationToken token = default)
    {
        // Re-picking the current node does nothing, unless the last attempt at it was rate
        // limited.
        if (!_hasNavigationSim || (nodeId == CustomNodeId && nodeId != _rateLimitedNodeId))
        {
            return;
        }
        _rateLimitedNodeId = null;

        // Navigating back to an earlier node picks a different card, so a street listed for the
        // previous line can no longer be the committed one; hide it now rather than waiting for the
        // reload.
        DropStreetsOffLine(nodeId);

        CustomNodeId = nodeId;

        Node nextNode;
        try
        {
            var node = await _navigation.GetNodeAsync(nodeId, token);
            // Only chance nodes (a card to deal, e.g. after the preflop call) load a next street.
            if (node.Type != NodeType.Chance)
            {
                return;
            }

            // Preflop drills never need postflop listings.
            if (node.Street == Street.Preflop && SelectedStartingStreet == PreflopOrPostflop.Preflop)
            {
                return;
            }

            var children = await _navigation.GetChildrenAsync(node.Id, token);
            // The first child decides the next street. First throws InvalidOperationException when
            // there are no children, which the handler below turns into a message.
            nextNode = await _navigation.GetNodeAsync(children.First().Id, token);
        }
        catch (SolverLoadException ex)
        {
            ReportNavigationSolverError(nodeId, ex);
            return;
        }
        catch (InvalidOperationException ex)
        {
            // This message text from First/Single is read as "no solution for this setup".
            var details = ex.Message.Contains("Sequence contains no matching element", StringComparison.OrdinalIgnoreCase)
                ? "Could not find solution for given setup."
                : $"Failed to load sim navigation: {ex.Message}\n.";

            await _interactionService.AlertAsync("Error", details);
            return;
        }
        catch (OperationCanceledException ex)
        {
            _logger.LogDebug(ex, "Sim navigation loading canceled.");
            return;
        }

        List<Node> allChildrenOnFlop;
        try
        {
            allChildrenOnFlop = await _navigation.GetAllPostflopNodesAsync(nextNode.Id, token);
        }
        catch (SolverLoadException ex)
        {
            ReportNavigationSolverError(nodeId, ex);
            return;
        }

        var navModel = Navigation;

        if (nextNode.Street == Street.Flop )
        {
            // A street is reloaded only when its listing is empty or belongs to another parent.
            // Reloading also clears the later streets.
            if (navModel.FlopNodes.Count == 0 || !navModel.FlopNodes.First().NodeId.StartsWith(nextNode.Id))
            {
                navModel.FlopNodes = [.. allChildrenOnFlop.ToNodeNavigationNodes(UserConfig.Settings.BetSizeDisplayMode)];
                navModel.TurnNodes = [];
                navModel.RiverNodes = [];
                // Pot and smallest stack in big blinds, e.g. 650 chips over 100 chips per blind
                // gives 6.5.
                navModel.FlopPotSize = nextNode.MainPot / _navigation.PostflopBbInChips;
                navModel.FlopStackSize = Convert.ToDouble(nextNode.PlayerStacks.Min(p => p.Value) / _navigation.PostflopBbInChips);
            }
        }
        if (nextNode.Street == Street.Turn)
        {
            if (navModel.TurnNodes.Count == 0 || !navModel.TurnNodes.First().NodeId.StartsWith(nextNode.Id))
            {
                navModel.TurnNodes = [.. allChildrenOnFlop.ToNodeNavigationNodes(UserConfig.Settings.BetSizeDisplayMode)];
                navModel.RiverNodes = [];
                navModel.TurnPotSize = nextNode.MainPot / _navigation.PostflopBbInChips;
                navModel.TurnStackSize = Convert.ToDouble(nextNode.PlayerStacks.Min(p => p.Value) / _navigation.PostflopBbInChips);
            }
        }
        if (nextNode.Street == Street.River)
        {
            if (navModel.RiverNodes.Count == 0 || !navModel.RiverNodes.First().NodeId.StartsWith(nextNode.Id))
            {
                navModel.RiverNodes = [.. allChildrenOnFlop.ToNodeNavigationNodes(UserConfig.Settings.BetSizeDisplayMode)];
                navModel.RiverPotSize = nextNode.MainPot / _navigation.PostflopBbInChips;
                navModel.RiverStackSize = Convert.ToDouble(nextNode.PlayerStacks.Min(p => p.Value) / _navigation.PostflopBbInChips);
            }
        }

        // CustomNodeId ends on the child that opens the next street.
        CustomNodeId = nextNode.Id;
    }

    /// <summary>
    /// Drops the turn and river listings when <paramref name="nodeId"/> leaves the street that
    /// owns them, and the flop listing when it goes back before the flop.
    /// </summary>
    private void DropStreetsOffLine(string nodeId)
    {
        var nav = Navigation;
        // else-if: clearing a street also clears every street after it, so one branch is enough.
        if (nav.FlopNodes.Count > 0 && !IsOnStreet(nodeId, nav.FlopNodes))
        {
            nav.FlopNodes = [];
            nav.TurnNodes = [];
            nav.RiverNodes = [];
        }
        else if (nav.TurnNodes.Count > 0 && !IsOnStreet(nodeId, nav.TurnNodes))
        {
            nav.TurnNodes = [];
            nav.RiverNodes = [];
        }
        else if (nav.RiverNodes.Count > 0 && !IsOnStreet(nodeId, nav.RiverNodes))
        {
            nav.RiverNodes = [];
        }
    }

    /// <summary>
    /// Whether <paramref name="nodeId"/> is on the path of a street's listed nodes: the first listed
    /// node itself, one of its descendants, or one of its ancestors.
    /// </summary>
    private static bool IsOnStreet(string nodeId, IReadOnlyList<NodeNavigationNode> street) =>
        nodeId == street[0].NodeId ||
        nodeId.StartsWith(street[0].NodeId + ":", StringComparison.Ordinal) ||
        street[0].NodeId.StartsWith(nodeId + ":", StringComparison.Ordinal);

    /// <summary>
    /// Raises <see cref="NavigationSolverError"/> and, for rate limits, remembers the node so the
    /// same pick can be navigated again.
    /// </summary>
    private void ReportNavigationSolverError(string nodeId, SolverLoadException ex)
    {
        if (ex.IsRateLimitError())
        {
            _rateLimitedNodeId = nodeId;
        }

        NavigationSolverError?.Invoke(this, ex);
    }

    /// <summary>
    /// Converts UI state to node ID
    /// </summary>
    /// <returns>
    /// A string containing the node ID, or an error
    /// </returns>
    public Result<string, BelrirelError> GetStartingNodeId()
    {
        if (SelectedStartingAction is null)
        {
            return new BelrirelError("Starting Action is required", null, null);
        }
        if (SelectedStartingAction == "Any")
        {
            // "Any" starts at the tree root.
            return "r:0";
        }
        if (SelectedStartingAction == "Custom")
        {
            var forcedNodeId = CustomNodeId;

            // Board cards are replaced by placeholders so the drill starts on any board. For
            // example, board 2h 7d Ks 9c turns "...:2h7dKs:x:9c" into "...:FLOP:x:TURN". The flop
            // is matched as its three cards joined together.
            var boardCards = NodeId.GetBoardCards(CustomNodeId).ToList();

            if (boardCards.Count >= 3)
            {
                string flop = string.Join("", boardCards.Take(3));
                forcedNodeId = forcedNodeId.Replace(flop, "FLOP");
            }

            if (boardCards.Count >= 4)
            {
                forcedNodeId = forcedNodeId.Replace(boardCards[3], "TURN");
            }

            // The river is replaced only when the board has all five cards.
            if (boardCards.Count == 5)
            {
                forcedNodeId = forcedNodeId.Replace(boardCards[4], "RIVER");
            }

            return forcedNodeId;
        }
        if (SelectedStartingAction.StartsWith("Folded"))
        {
            if (!(SelectedHeroPosition?.HasValue == true))
            {
                return new BelrirelError("Hero Position is required", null, null);
            }
            var actions = PokerHelper
                .GetAbsolutePositions(_simLibrary.TableSize, _simLibrary.StraddleType);
            var heroPositionIndex = actions.IndexOf(SelectedHeroPosition.Value);
            var foldedToNodeId = "r:0";
            // One ":f" per seat before the hero, e.g. hero at index 3 gives "r:0:f:f:f".
            Enumerable.Range(0, heroPositionIndex).ToList().ForEach(_ => foldedToNodeId += ":f");

            return foldedToNodeId;
        }

        // A named line uses the first sim on it whose active players contain every concrete pick.
        // The id is that sim's preflop line plus ":FLOP".
        var commonPostflopLine = SelectedPokerSim.PostflopSimInfos
            .Where(pack => pack.CommonPostflopLine == SelectedStartingAction)
            .FirstOrDefault(pack =>
            {
                var activePlayers =
                    NodeId.GetActivePlayersAtNode(pack.PreflopLine, pack.TableSize, pack.StraddleType);
                if (activePlayers.Count < 2)
                {
                    return false;
                }

                var heroPositionsMatch = SelectedHeroPosition?.HasValue != true ||
                                         activePlayers.Contains(SelectedHeroPosition.Value);
                var villainPositionsMatch = SelectedVillainPosition?.HasValue != true ||
                                            activePlayers.Contains(SelectedVillainPosition.Value);

                return heroPositionsMatch && villainPositionsMatch;
            });

        return commonPostflopLine is null
            ? new BelrirelError("Could not find any sims for this setup.", null, null)
            : commonPostflopLine.PreflopLine + ":FLOP";
    }

    /// <summary>
    /// Used to derive a common starting action from configuration
    /// </summary>
    /// <param name="config">The drill configuration</param>
    /// <returns>
    /// The derived starting action
    /// </returns>
    private string DetermineStartingActionFromConfig(DrillConfiguration config)
    {
        var nodeId = config.ForcedNodeId;
        
        // If it's the root node, it's "Any" action
        if (nodeId == "r:0")
        {
            return "Any";
        }
        
        // If it contains fold actions (all f's), it's "Folded to" action
        if (System.Text.RegularExpressions.Regex.IsMatch(nodeId, @"^r:0(:f)+$"))
        {
            return "Folded to";
        }
        
        // For postflop configs with a named line (e.g. "SRP"), look up the original
        // CommonPostflopLine via PreflopLine, which GetStartingNodeId saved with ":FLOP" appended
        if (config.PreflopOrPostflop == PreflopOrPostflop.Postflop && SelectedPokerSim is not null)
        {
            var postflopSimInfo = SelectedPokerSim.PostflopSimInfos.FirstOrDefault(si => si.PreflopLine + ":FLOP" == nodeId);
            if (postflopSimInfo?.CommonPostflopLine is not null)
            {
                return postflopSimInfo.CommonPostflopLine;
            }
        }

        // Default to "Custom" for preflop action and specific postflop positions
        return "Custom";
    }

    /// <summary>
    /// Sequentially loads sim nodes based on a replayed action history
    /// </summary>
    /// <param name="nodeId">The node ID to be processed and replayed</param>
    /// <returns>
    /// Any error that ocurred while sequentially loading
    /// </returns>
    /// <remarks>
    /// Each segment of the node id is navigated in turn from the root, loading the listing of
    /// every street entered on the way.
    /// </remarks>
    private async Task<Result<ApiError>> SequentiallyLoadNavigationNodes(string nodeId)
    {
        try
        {
            // Thrown inside the try so it comes back as an ApiError.
            if (!_hasNavigationSim)
            {
                throw new InvalidOperationException("Attempted to navigate, but the solver not was initialized");
            }

            // Bound each navigation call and the whole replay.
            using var replayCts = new CancellationTokenSource(TimeSpan.FromSeconds(30));

            // The replay always starts from a fresh preflop listing.
            await UpdateNodeNavigationWithReset(replayCts.Token);

            // Placeholders become fixed cards so the ids can be walked. Skip(2) drops the "r" and
            // "0" parts of the root.
            var actions = ReplaceStreetNames(nodeId)
                .Split(":")
                .Skip(2); // skip "r:0"

            var currentNodeId = "r:0";
        
            foreach (var action in actions)
            {
                currentNodeId += ":" + action;
                // Each segment is written to CustomNodeId, and each write raises a CustomNodeId
                // invalidation.
                CustomNodeId = currentNodeId;
                
                using var segmentCts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                var parentNode = await _navigation.GetNodeAsync(currentNodeId, segmentCts.Token);
                
                if (parentNode.Type != NodeType.Chance)
                {
                    continue;
                }
            
                // Preflop drills don't list flop nodes.
                if (parentNode.Street == Street.Flop && SelectedStartingStreet == PreflopOrPostflop.Preflop)
                {
                    continue;
                }
            
                var parentNodeChildren = await _navigation.GetChildrenAsync(parentNode.Id, segmentCts.Token);
            
                var sequenceNodeId = parentNodeChildren.First().Id;
                var sequenceNode = await _navigation.GetNodeAsync(sequenceNodeId, segmentCts.Token);

                // Populate nav node children for next street
                if (sequenceNode.Street is Street.Flop)
                {
                    // A street already listed for this node is kept as it is.
                    if (Navigation.FlopNodes.Count > 0 && Navigation.FlopNodes.First().NodeId.StartsWith(sequenceNode.Id))
                    {
                        continue;
                    }

                    // Entering the flop clears any turn/river listing from a previous line.
                    var allChildren = await _navigation.GetAllPostflopNodesAsync(sequenceNode.Id, replayCts.Token);
                    Navigation.FlopNodes = [.. allChildren.ToNodeNavigationNodes(UserConfig.Settings.BetSizeDisplayMode)];
                    Navigation.TurnNodes = [];
                    Navigation.RiverNodes = [];
                    Navigation.FlopPotSize = sequenceNode.MainPot / _navigation.PostflopBbInChips;
                    Navigation.FlopStackSize = Convert.ToDouble(sequenceNode.PlayerStacks.Min(p => p.Value) / _navigation.PostflopBbInChips);
                }
                else if (sequenceNode.Street is Street.Turn)
                {
                    if (Navigation.TurnNodes.Count > 0 && Navigation.TurnNodes.First().NodeId.StartsWith(sequenceNode.Id))
                    {
                        continue;
                    }

                    var allChildren = await _navigation.GetAllPostflopNodesAsync(sequenceNode.Id, replayCts.Token);
                    Navigation.TurnNodes = [.. allChildren.ToNodeNavigationNodes(UserConfig.Settings.BetSizeDisplayMode)];
                    Navigation.RiverNodes = [];
                    Navigation.TurnPotSize = sequenceNode.MainPot / _navigation.PostflopBbInChips;
                    Navigation.TurnStackSize = Convert.ToDouble(sequenceNode.PlayerStacks.Min(p => p.Value) / _navigation.PostflopBbInChips);
                }
                else if (sequenceNode.Street is Street.River)
                {
                    if (Navigation.RiverNodes.Count > 0 && Navigation.RiverNodes.First().NodeId.StartsWith(sequenceNode.Id))
                    {
                        continue;
                    }

                    var allChildren = await _navigation.GetAllPostflopNodesAsync(sequenceNode.Id, replayCts.Token);
                    Navigation.RiverNodes = [.. allChildren.ToNodeNavigationNodes(UserConfig.Settings.BetSizeDisplayMode)];
                    Navigation.RiverPotSize = sequenceNode.MainPot / _navigation.PostflopBbInChips;
                    Navigation.RiverStackSize = Convert.ToDouble(sequenceNode.PlayerStacks.Min(p => p.Value) / _navigation.PostflopBbInChips);
                }    
            }
        }
        catch (SolverLoadException solverException)
        {
            // The solver's own ApiError is preferred over a generic one.
            return solverException.ApiError ?? new ApiError(ApiErrorKind.Unspecified, "Unspecified solver error", Exception: solverException);
        }
        catch (Exception ex)
        {
            return new ApiError(ApiErrorKind.Unspecified, ex.Message, Exception: ex);
        }

        return Result<ApiError>.Success();
    }
    
    /// <summary>
    /// Replaces the street placeholders of a node id with fixed cards.
    /// </summary>
    /// <param name="nodeId"></param>
    /// <returns></returns>
    private string ReplaceStreetNames(string nodeId)
    {
        // 2h2d2c, As, and Ah, are the known cards for the flop, turn, and river
        return nodeId
                .Replace("FLOP", "2h2d2c")
                .Replace("TURN", "As")
                .Replace("RIVER", "Ah");
    }
}
