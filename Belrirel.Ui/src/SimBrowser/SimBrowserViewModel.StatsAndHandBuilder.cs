using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving.Interfaces;
using Belrirel.Results;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.Utilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Serilog.Context;
using HandFilterMode = Belrirel.AvaloniaControls.HandFilterMode;


namespace Belrirel.Ui.Features.SimBrowser
{
    public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
    {
        private async Task UpdatePlayerEvAndEq(string nodeId)
        {
            // The counter is bumped before any early return, so an equity run still in flight for
            // an earlier node is discarded even when this call bails out or skips equity.
            var equityVersion = ++_equityCalculationVersion;

            // Cleared up front so the previous node's equity is not shown while this node loads.
            // It stays null whenever equity is skipped below.
            ClearEquityStats();

            if (_solver == null || _gameState == null || PokerSim == null)
            {
                ClearPlayerStats();
                return;
            }

            var positions = _solver.GetIpOopPositions(nodeId);
            if (!positions.HasValue)
            {
                ClearPlayerStats();
                return;
            }
            var (ipPos, oopPos) = positions.Value;

            var ipEvTask = _solver.GetPlayerEv(nodeId, ipPos, _cts.Token);
            var oopEvTask = _solver.GetPlayerEv(nodeId, oopPos, _cts.Token);

            await Task.WhenAll(ipEvTask, oopEvTask);

            IpDisplayPosition = ipEvTask.Result != null ? ipPos : null;
            OopDisplayPosition = oopEvTask.Result != null ? oopPos : null;
            // Chip EV is converted to big blinds. For example, 250 chips with BbInChips of 100
            // gives 2.5.
            IpEv = ipEvTask.Result != null ? ipEvTask.Result.Value / _gameState.BbInChips : null;
            OopEv = oopEvTask.Result != null ? oopEvTask.Result.Value / _gameState.BbInChips : null;

            // Calculate equity (runs in background, only for flop/turn/river)
            if (NodeId.GetStreet(nodeId.AsSpan()) == Street.Preflop) return;
            if (_solver.IsLive(nodeId)) return;

            var ipPlayer = _gameState.Players.FirstOrDefault(p => p.AbsolutePosition == ipPos);
            var oopPlayer = _gameState.Players.FirstOrDefault(p => p.AbsolutePosition == oopPos);
            // If either range is missing or empty, no equity is computed and both values stay
            // null.
            if (ipPlayer?.ComboRange == null || ipPlayer.ComboRange.Count == 0 ||
                oopPlayer?.ComboRange == null || oopPlayer.ComboRange.Count == 0)
                return;

            var boardCards = NodeId.GetBoardCards(nodeId).ToList();

            // Fire and forget so UI updates immediately
            _ = CalculateEquityAsync(ipPlayer.ComboRange, oopPlayer.ComboRange, boardCards, equityVersion);
        }

        private async Task CalculateEquityAsync(
            Dictionary<string, float> ipComboRange,
            Dictionary<string, float> oopComboRange,
            List<string> boardCards,
            int version)
        {
            // The token cancels after 300 ms whatever the 1,000,000-iteration target is, so the
            // calculator gets a fixed time budget.
            using var cts = new CancellationTokenSource(300);

            var result = await Task.Run(() =>
            {
                return EquityCalculator.CalculateTwoPlayerEq(
                    ipComboRange,
                    oopComboRange,
                    boardCards,
                    iterations: 1000000,
                    progress: null,
                    cancellationToken: cts.Token);
            });

            // Only update if this is still the current calculation
            if (version == _equityCalculationVersion)
            {
                // Equity fractions in the range 0 to 1 become percentages, so 0.4375 becomes
                // 43.75.
                IpEquity = result.HeroEquity * 100.0;
                OopEquity = result.VillainEquity * 100.0;
            }
        }

        [RelayCommand]
        private void TogglePlayerEvHeatmap(AbsolutePosition position)
        {
            // Determine desired mode based on position
            var desiredMode = position == IpDisplayPosition ? HeatmapMode.EvIp : HeatmapMode.EvOop;

            // Toggle ON if off or different mode, OFF if on and same mode
            ActiveHeatmap = ActiveHeatmap == desiredMode ? null : desiredMode;
        }

        [RelayCommand]
        private void TogglePlayerEquityHeatmap(AbsolutePosition position)
        {
            // Determine desired mode based on position
            var desiredMode = position == IpDisplayPosition ? HeatmapMode.EquityIp : HeatmapMode.EquityOop;

            // Toggle ON if off or different mode, OFF if on and same mode
            ActiveHeatmap = ActiveHeatmap == desiredMode ? null : desiredMode;
        }

        private async Task TriggerHeatmapComputationAsync()
        {
            if (_solver == null || _gameState == null || PokerSim == null || ActiveHeatmap == null)
                return;

            // Preflop: no computation
            if (NodeId.GetStreet(CurrentNodeId.AsSpan()) == Street.Preflop)
            {
                // Preflop clears any drawn heatmap but leaves ActiveHeatmap set, so it comes back
                // on a later postflop node.
                RangeDisplay?.ClearHeatmapData();
                return;
            }

            var positions = _solver.GetIpOopPositions(CurrentNodeId);
            if (!positions.HasValue)
                return;  // Early return if positions unavailable

            var (ipPos, oopPos) = positions.Value;

            // Determine which position to compute for
            var isEquityMode = ActiveHeatmap == HeatmapMode.EquityIp || ActiveHeatmap == HeatmapMode.EquityOop;
            // EvOop and EqOop map to the OOP player; EvIp and EqIp map to IP.
            var isOopPlayer = ActiveHeatmap == HeatmapMode.EvOop || ActiveHeatmap == HeatmapMode.EquityOop;
            var playerPosition = isOopPlayer ? oopPos : ipPos;

            await LoadHeatmapAsync(playerPosition, CurrentNodeId, isEquityMode);
        }

        /// <summary>
        /// This returns the weight-averaged value for each combo group. A combo counts only if its
        /// weight is positive and it has a value. A group whose total weight is zero is left out,
        /// not stored as 0. Example: weights 1 and 0.5 with values 2 and 4 give (2 + 2) / 1.5 ≈
        /// 2.67.
        /// </summary>
        private static Dictionary<string, float> AggregateToComboGroups(
            Dictionary<string, float> comboValues,
            Dictionary<string, float> comboWeights)
        {
            var result = new Dictionary<string, float>();

            foreach (var handString in PokerHelper.ComboGroupOrder)
            {
                var comboStrings = PokerHelper.GetCombosFromComboGroup(handString);
                float valueSum = 0;
                float weightSum = 0;

                foreach (var combo in comboStrings)
                {
                    var weight = comboWeights.GetValueOrDefault(combo, 0f);
                    if (weight > 0 && comboValues.TryGetValue(combo, out var value))
                    {
                        valueSum += weight * value;
                        weightSum += weight;
                    }
                }

                if (weightSum > 0)
                {
                    result[handString] = valueSum / weightSum;
                }
            }
            return result;
        }

        private void ClearPlayerStats()
        {
            IpDisplayPosition = null;
            IpEv = null;
            OopDisplayPosition = null;
            OopEv = null;
        }

        private void ClearEquityStats()
        {
            IpEquity = null;
            OopEquity = null;
        }

        [RelayCommand]
        private void ActionLabelClicked(int actionIndex)
        {
            // Any active heatmap is turned off before the range view changes.
            if (ActiveHeatmap != null)
                ActiveHeatmap = null;

            // An index of -1 stands for the reset button, not an action.
            if (actionIndex == -1)
            {
                // Reset button clicked - exit range view
                RangeDisplay.ExitRangeView();
                return;
            }
            else
            {
                RangeDisplay.EnterRangeView(actionIndex);
            }
        }

        [RelayCommand]
        private void SuitFilterUpdated(ICollection<string> filteredCombos)
        {
            RangeDisplay?.UpdateSuitFilter(filteredCombos);
        }

        [RelayCommand]
        private void UpdateSelectedHandCategories((List<MadeHandValue> MadeHands, List<DrawHandValue> Draws, HandFilterMode FilterMode) handTypes)
        {
            RangeDisplay?.UpdateHandFilters(handTypes.MadeHands, handTypes.Draws, handTypes.FilterMode);
        }

        private bool CanOpenStackSizeSelector() => !IsInCustomSolve;

        [RelayCommand(CanExecute = nameof(CanOpenStackSizeSelector))]
        private async Task OpenStackSizeSelector()
        {
            if (PokerSim == null) return;
            if (CurrentLibrary == null) return;

            // Only sims with the same table size are offered, deepest first stack first. A sim
            // with no starting stacks sorts as 0 and ends up last.
            var stackSims = CurrentLibrary.PokerSims
                .Where(sim => sim.TableSize == PokerSim.TableSize)
                .OrderByDescending(sim => sim.StartingStacksInBb.FirstOrDefault())
                .ToList();

            // With one sim or none, there is nothing to switch to.
            if (stackSims.Count <= 1)
            {
                await _interactionService.AlertAsync("Info", "No other stack sizes available for this configuration.");
                return;
            }

            var vm = new StackSizeSelectorViewModel(stackSims, PokerSim);
            var selectedSim = await _interactionService.RequestAsync(vm);

            if (selectedSim != null && selectedSim.Id != PokerSim.Id)
            {
                // The ":" suffix keeps sibling ids from matching by prefix. For example, "r:0:10"
                // is not treated as lying under a resolved "r:0:1", but "r:0:1:2" is.
                var isResolvedLine = _resolvedNodeIds.Any(id =>
                    CurrentNodeId == id || CurrentNodeId.StartsWith(id + ":"));

                // Capture before load, which resets the navigation line to the new sim's root.
                var preservedLine = isResolvedLine ? null : CaptureCurrentLineSteps();

                // Re-sample spot history node ids were scoped to the old sim; clear them before the
                // reload, then reinstate the preserved line against the fresh tree afterwards.
                ClearSpotReviewState();

                await LoadPokerSimInternal(selectedSim);

                if (isResolvedLine)
                {
                    _interactionService.PushNotification(new Notification
                    {
                        Message = "Re-solved lines aren't recalculated for new stack sizes. Reset to beginning",
                        Level = NotificationLevel.Info,
                        Scope = NotificationScope.Tag,
                        Tag = NotificationTag.SimBrowser
                    });
                }
                else
                {
                    await TryRestorePreservedLine(preservedLine);
                }
            }
        }

        /// <summary>
        /// Snapshot the navigation line for translation to another sim. Returns null at the
        /// beginning (nothing to preserve).
        /// </summary>
        private List<NodeLineStep>? CaptureCurrentLineSteps()
        {
            // "r:0" is the root, so there is no line to carry over.
            if (_nodeTree == null || CurrentNodeId == "r:0")
                return null;

            var nodesById = new Dictionary<string, NodeNavigationNode>();
            // When an id appears more than once, the later entry wins. Street nodes from
            // Navigation therefore replace tree nodes that share the same id.
            foreach (var node in _nodeTree.GetNodes()
                .Concat(Navigation.FlopNodes)
                .Concat(Navigation.TurnNodes)
                .Concat(Navigation.RiverNodes))
            {
                nodesById[node.NodeId] = node;
            }

            return NodeLineTranslator.CaptureSteps(CurrentNodeId,
                id => nodesById.GetValueOrDefault(id));
        }

        /// <summary>
        /// Re-navigate the captured line against the newly loaded sim, matching each action
        /// step by (ActionType, Bet) signature. Falls back to the beginning with a notice if
        /// the line can't be translated or a lazy step fails to materialize.
        /// </summary>
        private async Task TryRestorePreservedLine(List<NodeLineStep>? steps)
        {
            // _isReleased stops a restore after the page has been torn down while the new sim was
            // loading.
            if (steps == null || steps.Count == 0 || _nodeTree == null || _solver == null || _isReleased)
                return;

            // A successful restore returns from inside the try block. The notice below is reached
            // only when translation returns null or throws. The finally block clears
            // IsRestoringLine on every path.
            try
            {
                IsRestoringLine = true;
                var targetNodeId = await TranslateLineToCurrentSim(steps);
                if (targetNodeId != null)
                {
                    await SkipToNode(targetNodeId, true);
                    return;
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to preserve node line after stack size change");
            }
            finally
            {
                IsRestoringLine = false;
            }

            _interactionService.PushNotification(new Notification
            {
                Message = "Couldn't find similar line. Reset to beginning",
                Level = NotificationLevel.Info,
                Scope = NotificationScope.Tag,
                Tag = NotificationTag.SimBrowser
            });
        }

        /// <summary>
        /// Resolve a captured step list to a node id within the currently loaded sim. Returns
        /// null when any action has no successor matching its signature, or a board step is
        /// dealt from a preflop node that doesn't start a postflop subtree.
        /// </summary>
        private async Task<string?> TranslateLineToCurrentSim(List<NodeLineStep> steps)
        {
            // ToDictionary throws on duplicate node ids. TryRestorePreservedLine catches that, and
            // the user falls back to the beginning.
            var preflopNodesById = _nodeTree!.GetNodes().ToDictionary(n => n.NodeId, n => n);
            Dictionary<string, NodeNavigationNode>? postflopStreetNodesById = null;
            var currentId = "r:0";

            foreach (var step in steps)
            {
                if (step.IsCards)
                {
                    // A board can only be dealt where preflop action leads into a postflop
                    // subtree of this sim. Abort to fallback otherwise.
                    if (NodeId.GetStreet(currentId.AsSpan()) == Street.Preflop &&
                        !Navigation.PostflopStartingNodeIds.Contains(currentId))
                        return null;

                    // The board segment becomes part of the node id. The postflop lookup is
                    // replaced for each dealt street, so action steps only see the current
                    // street's nodes, plus the preflop tree as a fallback.
                    currentId = currentId + ":" + step.Segment;
                    var nodes = await _solver.GetAllPostflopNodes(currentId, _cts.Token);
                    postflopStreetNodesById = nodes
                        .ToNodeNavigationNodes(UserConfig.Settings.BetSizeDisplayMode)
                        .ToDictionary(n => n.NodeId, n => n);
                }
                else
                {
                    // Postflop nodes of the current street are checked first, then the preflop
                    // tree.
                    var parent = postflopStreetNodesById?.GetValueOrDefault(currentId)
                        ?? preflopNodesById.GetValueOrDefault(currentId);
                    if (parent == null)
                        return null;

                    // Frequencies are recomputed against the newly loaded sim at every action
                    // step. That means one solver round trip per step before a child can be
                    // matched.
                    var freq = await NodeFrequencyCalculator.ComputeAsync(_solver, PokerSim!, currentId, _cts.Token);
                    var match = NodeLineTranslator.MatchChild(parent, step, freq);
                    if (match == null)
                        return null;

                    currentId = match.NodeId;
                }
            }

            return currentId;
        }

        /// <summary>
        /// Clear the spot-review state scoped to the previously loaded sim — the re-sampled
        /// node ids in the history line are meaningless against a different sim's tree.
        /// </summary>
        private void ClearSpotReviewState()
        {
            // When nothing is set, ReviewPathNodeId is left untouched.
            if (_spotSimId == null && _spotNodeId == null && _spotReview == null)
                return;

            _spotSimId = null;
            _spotNodeId = null;
            _spotReview = null;
            _spotStreetNodes = null;
            Navigation.ReviewPathNodeId = null;
        }

        private async Task LoadPlayerAvatars()
        {
            try
            {
                // Get all players that were dealt in (to assign avatars regardless of actions)
                var allDealtInPlayers = PokerTableModel.Players.Where(p => p.WasDealtIn).ToList();

                if (allDealtInPlayers.Count > 0)
                {
                    var avatars = await _avatarService.GetRandomAvatarsAsync(allDealtInPlayers.Count, _cts.Token);
                    // Bounded by both counts. If the service returns fewer avatars, the remaining
                    // players keep whatever avatar they already had.
                    for (int i = 0; i < allDealtInPlayers.Count && i < avatars.Count; i++)
                    {
                        allDealtInPlayers[i].Avatar = avatars[i];
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to load player avatars in Sim Browser");
            }
        }

        [RelayCommand]
        private void ClearSelectedComboGroup()
        {
            if (RangeDisplay != null)
            {
                RangeDisplay.LockedComboGroup = null;
                RangeDisplay.ActiveComboGroup = null;
            }
        }

        // ========================================================================
        // Teltetec hand authoring (staff-only)
        // ========================================================================

        /// <summary>
        /// Begin building a teltetec hand against the current sim. Decision points are toggled
        /// on the range grid (see <see cref="ToggleTeltetecDecisionPoint"/>). Requires the solver
        /// to be loaded and the sim to have a preflop blind structure.
        /// </summary>
        [RelayCommand]
        private async Task CreateTeltetec()
        {
            // Non-members, a missing sim and custom solves return silently, with no alert.
            if (!IsOrganizationMember || PokerSim == null || IsInCustomSolve)
                return;

            // Falls back to 0 when the sim has no postflop info. The guard below checks only the
            // preflop blinds.
            var bigBlind = PokerSim.PostflopSimInfos?.FirstOrDefault()?.BigBlind ?? 0f;

            // Guard opening: the decision-point grids require a solved tree, and the pack's
            // preflop blind structure is needed for the stakes.
            if (_solver == null || PokerSim.PreflopSimInfo is not { SmallBlind: > 0, BigBlind: > 0 })
            {
                var reason = _solver == null
                    ? "the solver has not finished loading"
                    : "the sim has no preflop blind structure";
                await _interactionService.AlertAsync(
                    "Create Teltetec",
                    $"A teltetec cannot be authored against this sim — {reason}.",
                    isError: true);
                // Notifies even when authoring is refused, so bound state is re-read after the
                // alert.
                NotifyTeltetecHandBuilderStateChanged();
                return;
            }

            var identity = new Teltetec.TeltetecHandBuilder.TeltetecSimIdentity
            {
                PokerSimId = PokerSim.Id,
                SimPackName = CurrentLibrary?.Name ?? SimLibraryShortName,
                GameFormatName = CurrentLibrary?.GameFormatName ?? string.Empty,
                TableSize = PokerSim.TableSize,
            };
            var stakes = new Teltetec.TeltetecHandBuilder.TeltetecStakes
            {
                StraddleType = PokerSim.StraddleType,
                StartingStacksInBb = PokerSim.StartingStacksInBb,
                PreflopSbInChips = PokerSim.PreflopSimInfo.SmallBlind,
                PreflopBbInChips = PokerSim.PreflopSimInfo.BigBlind,
                PostflopBbInChips = bigBlind,
                AnteInChips = PokerSim.PreflopSimInfo?.Ante ?? 0f,
            };
            await _teltetecHandBuilder.StartAsync(identity, stakes, CurrentNodeId);
            // Once a hand is started, reload the sim at the current node with the table centered.
            if (_teltetecHandBuilder.Current != null)
                await LoadPokerSimInternal(PokerSim, CurrentNodeId, centerTable: true);

            NotifyTeltetecHandBuilderStateChanged();
        }

        /// <summary>
        /// Toggle a decision point on the given node: a node not yet marked is added with its
        /// strategy, a node already marked is removed.
        /// </summary>
        [RelayCommand]
        private async Task ToggleTeltetecDecisionPoint(string nodeId)
        {
            if (_teltetecHandBuilder.Current == null) return;

            // True when no decision already uses this node, so the toggle adds the node; otherwise
            // it removes it.
            var isKit = _teltetecHandBuilder.Current.Decisions.All(d => d.NodeId != nodeId);
            if (isKit)
            {
                // Only adding needs the solver. Removing works without it.
                if (_solver == null) return; // adding needs the live strategy tree
                var strategy = await _solver.GetPlayerStrategy(nodeId, isIncludingChipsOut: true, _cts.Token);
                await _teltetecHandBuilder.AddDecisionPointAsync(nodeId, strategy);
            }
            else
            {
                _teltetecHandBuilder.RemoveDecisionPoint(nodeId);
            }

            NotifyTeltetecHandBuilderStateChanged();
        }

        /// <summary>Finish the hand in progress and return to normal browsing.</summary>
        [RelayCommand]
        private async Task CompleteTeltetecHand()
        {
            if (!IsTeltetecHandBuilderActive)
                return;

            await _teltetecHandBuilder.EndAsync(isCancel: false);
            NotifyTeltetecHandBuilderStateChanged();
            // Runs after EndAsync and the notify, so IsTeltetecHandBuilderActive is already false
            // when RestoreTableCenteringAsync checks it.
            await RestoreTableCenteringAsync();
        }

        // Reload the sim with the table centered once teltetec mode ends. Gated on not being torn down.
        private async Task RestoreTableCenteringAsync()
        {
            // Skips the reload if the page is released, a new hand has started, or no sim is
            // loaded.
            if (_isReleased || IsTeltetecHandBuilderActive || PokerSim == null)
                return;

            await LoadPokerSimInternal(PokerSim, CurrentNodeId, centerTable: true);
        }

        /// <summary>Abandon the hand in progress and return to normal browsing.</summary>
        [RelayCommand]
        private async Task CancelTeltetecHand()
        {
            if (!IsTeltetecHandBuilderActive)
                return;

            await _teltetecHandBuilder.EndAsync(isCancel: true);
            NotifyTeltetecHandBuilderStateChanged();
            await RestoreTableCenteringAsync();
        }

        /// <summary>Push teltetec-mode state to the view model and the shared navigation state.</summary>
        private void NotifyTeltetecHandBuilderStateChanged()
        {
            // View model properties are raised first, then the same values are copied into the
            // shared Navigation state.
            OnPropertyChanged(nameof(IsTeltetecHandBuilderActive));
            OnPropertyChanged(nameof(ShowStaffOptions));
            OnPropertyChanged(nameof(TeltetecHeroPosition));
            OnPropertyChanged(nameof(TeltetecDecisionNodeIds));
            Navigation.IsTeltetecAuthoringActive = IsTeltetecHandBuilderActive;
            Navigation.TeltetecHeroPosition = TeltetecHeroPosition;
            Navigation.TeltetecDecisionNodeIds = TeltetecDecisionNodeIds;
            // Teltetec makes the solved hand's cards the game's state: surface them in the table's
            // Hand panel, and restore the toggle-derived cards when teltetec browsing ends.
            UpdateTeltetecHeroCards();
        }
    }
}
