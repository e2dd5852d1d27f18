using System.Net.Http;
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Shared.Dialogs;
using Poker;
using Poker.Enums;
using Poker.Solvers;
using Poker.Solvers.UniversalSolver;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Utilities;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Belrirel.Ui.Features.SimBrowser.BoardSolve;
using Serilog;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel : PageViewModelBase, IRouteHydrator
    {
        private async Task GoToTurnCard(TurnReport.TurnLine turn, string card)
        {
            var dealNodeId = turn.DealNodeId + ":" + card;
            // This does nothing while a node walk or custom solve holds navigation. It also does
            // nothing when the dealt card lies outside the active custom line. With no active
            // custom solve, every node counts as inside it.
            if (_solver is null || IsNavigationHeld || !IsInCustomSubtree(dealNodeId))
                return;
            _solver.SetOptions(GetSolverOptions());
            // Setting an empty board first means the next assignment always differs from the
            // stored value, even when the same cards are dealt again.
            BoardCards = "";
            BoardCards = string.Concat(NodeId.GetBoardCards(dealNodeId));
            ClearNavNodesForStreet(Street.Turn);
            // This builds one cumulative node id per step. With deal node "A:Kh" and line "x:y"
            // the steps are "A:Kh", "A:Kh:x" and "A:Kh:x:y". An empty line leaves only the deal
            // node.
            var lineSteps = new List<string> { dealNodeId };
            if (turn.Line.Length > 0)
                foreach (var segment in turn.Line.Split(':'))
                    lineSteps.Add(lineSteps[^1] + ":" + segment);
            ShowNavigationLoader = true;
            // The flag is set only when there are action steps after the deal. It is cleared
            // before the last step, so the final GoToNode runs as an ordinary navigation.
            _isWalkingTurnLine = lineSteps.Count > 1;
            try
            {
                for (var i = 0; i < lineSteps.Count; i++)
                {
                    var last = i == lineSteps.Count - 1;
                    if (last)
                        _isWalkingTurnLine = false;
                    // The second argument is true for every step except the last. The walk stops
                    // at the first node that fails to open, and the heatmap still updates from
                    // wherever it stopped.
                    if (!await GoToNode(lineSteps[i], !last))
                        break;
                }
            }
            finally
            {
                _isWalkingTurnLine = false;
                ShowNavigationLoader = false;
                UpdateTurnHeatmap();
            }
        }

        private async Task ShowBoardDialog(string dealNodeId)
        {
            if (IsShowingBoardSelector || PokerSim is null)
                return;
            // A deal the solver already has live is explained instead of offering a new solve.
            if (_solver?.IsLive(dealNodeId) == true)
            {
                await ExplainLaterStreets(dealNodeId);
                return;
            }

            var boardCards = string.Concat(NodeId.GetBoardCards(dealNodeId));
            BoardCards = "";
            BoardCards = boardCards;
            var isPreflopDeal = NodeId.GetStreet(dealNodeId) == Street.Preflop;

            // Resolver access is offered only for preflop deals. Flop-solve submission is offered
            // only where FlopSolveConfigMapper allows it from this node.
            var dialog = new BoardSolveDialogViewModel(
                boardCards,
                GetBoardSolveMode(dealNodeId),
                () => LoadCustomSizeSolve(dealNodeId),
                isPreflopDeal && IsSimResolverLocked,
                isPreflopDeal ? _resolverAccess.TryAcquireAsync : null,
                FlopSolveConfigMapper.CanSolveFrom(dealNodeId) ? setup => _flopSolveService.SubmitAsync(setup, _cts.Token) : null,
                _simResolverService.RememberSizing);
            // The flag blocks a second dialog while this one is open. It is reset in finally, even
            // if the request throws.
            IsShowingBoardSelector = true;
            BoardSolveChoice? choice;
            try
            {
                choice = await _interactionService.RequestAsync(dialog, DialogPlacements.FillOnSmall);
            }
            finally
            {
                IsShowingBoardSelector = false;
            }
            // The page may have been released while the dialog was open. In that case the choice
            // is dropped.
            if (_isReleased)
                return;

            switch (choice?.Kind)
            {
                case BoardSolveKind.Standard:
                    // The solver is switched to match the dealt spot before browsing it.
                    BrowseSolveDealing(dealNodeId);
                    await BrowseStandardBoard(dealNodeId, choice.NewCards);
                    break;
                case BoardSolveKind.LegacyOnDemand:
                    ShowBetSizingWizard(dealNodeId);
                    break;
                case BoardSolveKind.InheritedCustom:
                    // A failed or cancelled solve reopens the dialog on the same deal so another
                    // choice can be made.
                    if (!await SolveWithConfirmedSizes(dealNodeId, choice.NewCards))
                        ReopenBoardDialog(dealNodeId);
                    break;
                case BoardSolveKind.Custom:
                    if (!await RunCustomSolve(choice.Setup, CustomSolveAt(dealNodeId)))
                        ReopenBoardDialog(dealNodeId);
                    break;
                case BoardSolveKind.FlopSolve:
                    await OpenSubmittedFlopSolve(choice.FlopSolve);
                    break;
                case null:
                    await CancelBoardSelection();
                    break;
            }
        }

        [RelayCommand]
        private async Task NewCustomSolve()
        {
            if (IsShowingBoardSelector || PokerSim is null)
                return;
            var positions = PokerHelper.GetAbsolutePositions(PokerSim.TableSize, PokerSim.StraddleType);

            var settings = UserConfig.Settings.Browser;
            // A new spot continues the active chain only when its line root was itself a new spot.
            // The seed is then that setup with the board cleared, and otherwise a fresh setup from
            // the last pot and stack.
            var continues = ActiveCustomSolve?.LineRoot is { Setup.IsNewSpot: true } anchor ? anchor : null;
            var seed = continues is null
                ? _simResolverService.GetNewSpotSetup(
                    PokerSim.Id,
                    $"{CurrentLibrary?.Name} · {PokerSimName}bb",
                    "OOP",
                    "IP",
                    settings.LastCustomPot,
                    settings.LastCustomEffectiveStack)
                : _simResolverService.WithRememberedSizing(continues.NamedSetup with { Board = "" });

            var choice = await RequestCustomSolveDialog(() => new BoardSolveDialogViewModel(
                "",
                BoardSolveMode.NewCustom,
                () => Task.FromResult(new CustomSizeSolveViewModel(
                    _interactionService,
                    seed,
                    positions,
                    _clipboardService,
                    _sizingStore,
                    showFlopSolveToggle: false)),
                false,
                null,
                submitted => _flopSolveService.SubmitAsync(submitted, _cts.Token),
                _simResolverService.RememberSizing),
                continues?.Board);
            // Pot and stack are remembered only once a flop solve was actually submitted.
            if (_isReleased || choice?.FlopSolve is not { } solve)
                return;

            settings.LastCustomPot = solve.Setup.Pot;
            settings.LastCustomEffectiveStack = solve.Setup.EffectiveStack;
            await UserConfig.SaveSettings();

            await OpenSubmittedFlopSolve(solve);
        }

        private void ReopenBoardDialog(string dealNodeId)
        {
            // This is fire-and-forget. It is skipped once the page is released or while resolve
            // progress is showing.
            if (!_isReleased && !IsShowingResolveProgress)
                _ = ShowBoardDialog(dealNodeId);
        }

        private BoardSolveMode GetBoardSolveMode(string dealNodeId)
            => ResolveBoardSolveMode(ActiveCustomSolve, dealNodeId, IsSimResolverEnabled);

        /// <summary>How the dialog may open, from the active custom-solve chain, the clicked node, and the resolver switch.</summary>
        internal static BoardSolveMode ResolveBoardSolveMode(CustomSolve? activeCustomSolve, string dealNodeId, bool isSimResolverEnabled)
        {
            // The order matters. A node covered by the chain wins first, then a flop-solve line
            // root, then any active chain, then the resolver switch. The preflop check is only the
            // fallback.
            if (CustomSolveAt(activeCustomSolve, dealNodeId) is not null)
                return isSimResolverEnabled ? BoardSolveMode.CustomSolveLine : BoardSolveMode.Standard;
            if (activeCustomSolve?.LineRoot is { IsFlopSolve: true })
                return BoardSolveMode.StandardOrCustom;
            if (activeCustomSolve is not null)
                return BoardSolveMode.CustomLineStart;
            if (isSimResolverEnabled)
                return BoardSolveMode.StandardOrCustom;
            return NodeId.GetStreet(dealNodeId) == Street.Preflop ? BoardSolveMode.Standard : BoardSolveMode.StandardOrLegacyOnDemand;
        }

        /// <summary>The settings tray preloaded for the chosen line: a flop solve's own sizes when browsing one, otherwise the remembered sizes.</summary>
        private async Task<CustomSizeSolveViewModel?> LoadCustomSizeSolve(string dealNodeId)
        {
            if (PokerSim is not { } pokerSim)
                return null;
            var anchor = CustomSolveAt(dealNodeId)?.LineRoot;
            var flopSolveSettings = anchor is { IsFlopSolve: true }
                ? await ReadFlopSolveSettings(anchor, pokerSim)
                : null;
            // PokerSim may change or the page may be released during the awaits above. A stale
            // result is discarded.
            if (_isReleased || PokerSim != pokerSim || await LoadCustomSolveSetup(dealNodeId, flopSolveSettings) is not { } setup)
                return null;
            return new CustomSizeSolveViewModel(_interactionService, setup, positions: null, _clipboardService, _sizingStore, showFlopSolveToggle: true, DefaultAdvancedFor(setup, pokerSim), flopSolveSettings);
        }

        /// <summary>The deal node's default setup for its two players, with the remembered sizes or the flop solve's settings carried forward.</summary>
        private async Task<SimResolverSetup?> LoadCustomSolveSetup(string dealNodeId, SimResolverSetup? flopSolveSettings = null)
        {
            if (_librarySolver?.GetIpOopPositions(dealNodeId) is not { } seats || PokerSim is not { } pokerSim)
                return null;
            return await _simResolverService.GetDefaultSetupAsync(_librarySolver, pokerSim.Id, dealNodeId, SourceNameOf(pokerSim.Id), seats.oop, seats.ip, flopSolveSettings, _cts.Token);
        }

        private async Task<bool> SolveWithConfirmedSizes(string dealNodeId, string newCards)
        {
            if (await LoadCustomSolveSetup(dealNodeId) is not { } setup)
                return false;
            // This orders the board inside the combined id and then drops the deal node prefix and
            // its colon. With a 10-character deal node id, the result starts at index 11.
            var boardCards = OrderBoardInNodeId(dealNodeId + ":" + newCards)[(dealNodeId.Length + 1)..];
            return await RunCustomSolve(setup with { Board = setup.Board + boardCards }, this.CustomSolveAt(dealNodeId));
        }

        /// <summary>Solves a confirmed setup, whose players carry their ranges, and browses the result.</summary>
        public async Task<bool> RunCustomSolve(SimResolverSetup setup, CustomSolve? continues = null)
        {
            if (IsShowingBoardSelector || !await _resolverAccess.TryAcquireAsync())
                return false;
            BoardCards = setup.Board;
            return await AddCustomSolve(setup, continues);
        }

        /// <summary>
        /// A node walk in progress or a running custom solve both block new turn-card navigation.
        /// </summary>
        private bool IsNavigationHeld => _isNavigatingNode || _customSolveWait.IsSolving;

        /// <summary>Claims the custom-solve slot before any settings are shown.</summary>
        private async Task<BoardSolveChoice?> RequestCustomSolveDialog(Func<BoardSolveDialogViewModel> createDialog, string? cards = null)
        {
            IsShowingBoardSelector = true;
            try
            {
                // This flag covers the wait for resolver access, so it can be shown separately
                // from the dialog itself.
                IsAcquiringCustomSolve = true;
                bool acquired;
                try
                {
                    acquired = await _resolverAccess.TryAcquireAsync();
                }
                finally
                {
                    IsAcquiringCustomSolve = false;
                }
                if (_isReleased || !acquired)
                    return null;

                var dialog = createDialog();
                await dialog.OpenCustomSolveCommand.ExecuteAsync(null);
                // If opening the custom section did not expand it, no dialog is shown and the
                // result is null.
                if (!dialog.IsCustomExpanded)
                    return null;
                if (cards is not null)
                    dialog.CustomSolve.SetNewCards(cards);
                return await _interactionService.RequestAsync(dialog, DialogPlacements.PanelOnSmall);
            }
            finally
            {
                IsShowingBoardSelector = false;
            }
        }

        private async Task<bool> TryBrowseSolve(CustomSolve solve, bool fromRoot = false, bool restoreRunningRequest = false)
        {
            // These are snapshotted so that a failed route restores the previous solver, chain and
            // board.
            var previousSolver = _solver;
            var previousCustomSolve = ActiveCustomSolve;
            var previousBoardCards = BoardCards;
            _solver = CreateCustomSolver(_librarySolver, solve, PokerSim);
            ActiveCustomSolve = solve;
            if (fromRoot)
                Navigation.ResetToRoot();
            var routed = fromRoot
                ? await SkipToNode(solve.BaseNodeId, walk: true)
                : await ReloadLineFromStreetRoot(solve.BaseNodeId, solve.BaseNodeId);
            if (routed)
                return true;
            _solver = previousSolver;
            ActiveCustomSolve = previousCustomSolve;
            BoardCards = previousBoardCards;
            return false;
        }

        /// <summary>Points the node at the selected spot; dealing the same cards elsewhere quits the custom line.</summary>
        private void BrowseSolveDealing(string dealNodeId)
        {
            var connected = this.CustomSolveAt(dealNodeId);
            if (connected is null)
                LeaveCustomSolve();
            else if (connected.SolveId != ActiveCustomSolve?.SolveId)
            {
                _solver = CreateCustomSolver(_librarySolver, connected, PokerSim);
                ActiveCustomSolve = connected;
            }
        }

        /// <summary>The solve in the connected chain whose setup dealt this exact spot.</summary>
        private CustomSolve? SolveDealtAt(string dealNodeId)
        {
            // This matches the exact deal node only, not the subtree below it.
            for (var solve = ActiveCustomSolve; solve is not null; solve = solve.Continues)
                if (solve.Setup.DealNodeId == dealNodeId)
                    return solve;
            return null;
        }

        private void LeaveCustomSolve()
        {
            if (ActiveCustomSolve is not { } ended)
                return;
            _solver = _librarySolver;
            ActiveCustomSolve = null;
            // Navigation nodes are cleared from the street where the ended line began.
            ClearNavNodesForStreet(NodeId.GetStreet(ended.LineBaseNodeId));
        }

        private bool IsInCustomSubtree(string nodeId)
            => ActiveCustomSolve is not { } solve || CustomSolve.IsAtOrBelow(nodeId, solve.LineBaseNodeId);

        /// <summary>The connected solve covering this spot, searching the whole chain.</summary>
        private CustomSolve? CustomSolveAt(string nodeId)
            => CustomSolveAt(ActiveCustomSolve, nodeId);

        internal static CustomSolve? CustomSolveAt(CustomSolve? activeCustomSolve, string nodeId)
        {
            // The search walks from the active solve back through Continues. The first covering
            // solve wins, so a newer solve shadows the ones it continues from.
            for (var original = activeCustomSolve; original is not null; original = original.Continues)
                if (CustomSolve.IsAtOrBelow(nodeId, original.BaseNodeId))
                    return original;
            return null;
        }

        /// <summary>True when the solve's line continues from this spot with an action rather than a dealt card.</summary>
        private static bool IsStandardSpotOnCustomLine(string nodeId, CustomSolve solve)
        {
            // The check applies only when nodeId is a proper prefix ending at a colon. With nodeId
            // "N" and a line base of "N:x:Kh", the next segment is "x". That is not a card, so the
            // result is true.
            if (!solve.LineBaseNodeId.StartsWith(nodeId + ":"))
                return false;
            var segment = solve.LineBaseNodeId[(nodeId.Length + 1)..].Split(':')[0];
            return !PokerHelper.CARD_REGEX.IsMatch(segment);
        }

        /// <summary>The line's base node without its last segment.</summary>
        private static string CustomBoardDealNodeId(CustomSolve solve)
            => solve.LineBaseNodeId[..solve.LineBaseNodeId.LastIndexOf(':')];

        /// <summary>Walks to the given spot from its street's root node.</summary>
        private async Task<bool> ReloadLineFromStreetRoot(string streetRootNodeId, string targetNodeId)
        {
            BoardCards = "";
            BoardCards = string.Concat(NodeId.GetBoardCards(targetNodeId));
            ClearNavNodesForStreet(NodeId.GetStreet(streetRootNodeId));
            ShowNavigationLoader = true;
            try
            {
                // The walk to the last action is requested only when the target lies below the
                // street root. The extra walk to the report node depends on the same condition.
                if (!await GoToNode(streetRootNodeId, walkToLastAction: targetNodeId != streetRootNodeId))
                    return false;
                if (targetNodeId != streetRootNodeId)
                    await WalkToReportNode(targetNodeId);
                return true;
            }
            finally
            {
                ShowNavigationLoader = false;
            }
        }
        
        // Properties ==============================================================================
        
        public bool HasResolveCard => !string.IsNullOrEmpty(ResolveSelectedCard);

        /// <summary>The dealt board as a two-character-per-card sequence, as the strip displays it.</summary>
        public IReadOnlyList<string> BoardDeadCards => ParseBoardCards(BoardCards);

        /// <summary>
        /// Odd trailing characters are ignored. "AhKd7c" gives "Ah", "Kd", "7c", and an empty board
        /// gives an empty list.
        /// </summary>
        private static IReadOnlyList<string> ParseBoardCards(string board)
        {
            var cards = new List<string>(board.Length / 2);
            for (var index = 0; index + 1 < board.Length; index += 2)
                cards.Add(board.Substring(index, 2));
            return cards;
        }
        public string ResolveBoardPreview => BoardCards + ResolveSelectedCard;
        public BoardDisplayMode ResolveBoardMode => IsShowingTurnSizes ? BoardDisplayMode.TurnSizes : BoardDisplayMode.Unbranded;

        /// <summary>The board-mode command word follows the street the picker actually deals here.</summary>
        public string PlaySelectedBoardText => CurrentStreet == Street.Preflop ? "Play Selected Preflop Spot" : "Play Selected Board";

        public bool IsShowingTurnSizes
            => CurrentStreet == Street.Flop;

        public string IpName => Navigation.GetPlayerName(IpPosition);
        public string OopName => Navigation.GetPlayerName(OopPosition);
        public string IpDisplayName => Navigation.GetPlayerName(IpDisplayPosition);
        public string OopDisplayName => Navigation.GetPlayerName(OopDisplayPosition);

        public bool IsOopEqHeatmapActive => ActiveHeatmap == HeatmapMode.EquityOop;
        public bool IsIpEqHeatmapActive => ActiveHeatmap == HeatmapMode.EquityIp;
        public bool IsOopEvHeatmapActive => ActiveHeatmap == HeatmapMode.EvOop;
        public bool IsIpEvHeatmapActive => ActiveHeatmap == HeatmapMode.EvIp;
        public bool ShowRandomBoardDrillOption => CurrentStreet > Street.Preflop;
        /// <summary>
        /// The text is empty on preflop and flop, where the matching option is hidden.
        /// </summary>
        public string PlayRandomLastStreetText => CurrentStreet == Street.Turn ? "Play Random Turn" : CurrentStreet == Street.River ? "Play Random River" : "";
        public bool ShowRandomLastStreetDrillOption => CurrentStreet > Street.Flop;

        [RelayCommand]
        private async Task ShowSimPicker()
        {
            var dialog = new SimPickerDialogViewModel(
                SimLibraries,
                CurrentLibrary,
                PokerSim,
                IsCustomSolvesTabVisible ? CustomSolves : null,
                allowLoad: IsBrowsingFlopSolve && !IsSimResolverLocked,
                _resolverAccess.TryAcquireAsync);
            // The dialog is kept so CloseSimPicker can cancel it. It is cleared in finally once
            // the request ends.
            _simPickerDialog = dialog;
            PokerSim? pokerSim;
            try
            {
                pokerSim = await _interactionService.RequestAsync(dialog, DialogPlacements.FillOnSmall);
            }
            finally
            {
                _simPickerDialog = null;
            }
            if (pokerSim is not null && !_isReleased)
                await LoadPickedSim(pokerSim);
        }

        private void CloseSimPicker()
            => _simPickerDialog?.TryCancel();

        /// <summary>Leaves a borrowed flop solve for its own study; loads any other sim. No-op while a load is running.</summary>
        private async Task LoadPickedSim(PokerSim pokerSim)
        {
            if (IsLoadingPokerSim)
                return;
            // Picking the sim that already underlies the borrowed flop solve leaves that solve
            // instead of reloading the sim.
            if (ActiveCustomSolve?.LineRoot is { IsFlopSolve: true } flopSolve && PokerSim?.Id is { } inBrowser && pokerSim.Id == inBrowser)
            {
                await LeaveFlopSolve(flopSolve);
                return;
            }
            // Spot review state is cleared only when switching to a different sim.
            if (pokerSim.Id != PokerSim?.Id)
                ClearSpotReviewState();
            await LoadPokerSimInternal(pokerSim);
        }

        /// <summary>Clears a remembered sim that turned out to be unloadable, so the next launch doesn't retry it.</summary>
        private static async Task ClearSavedSimOnLoadFailure(PokerSim pokerSim)
        {
            if (pokerSim.Id != UserConfig.Settings.PreviousPokerSimId)
                return;
            UserConfig.Settings.PreviousSimLibraryId = null;
            UserConfig.Settings.PreviousPokerSimId = null;
            await UserConfig.SaveSettings();
        }

#if CORRELATION_LINK
        [RelayCommand]
        private async Task LaunchExternalSimBrowser()
        {
            if (PokerSim is null || !_external.IsConnected)
                return;
            // The node id sent is the board cards followed by the current node's actions, joined
            // with no separator.
            var nodeId = BoardCards + string.Concat(Navigation.SimBrowserDisplayNode.Node.Actions);
            var sent = await _external.SendSimConfigAsync(
                PokerSim.Id,
                PokerSim.Name,
                (int)PokerSim.TableSize,
                (int)PokerSim.StraddleType,
                (int)PokerSim.Format,
                nodeId
            );
            if (!sent)
            {
                _interactionService.PushNotification(new Notification
                {
                    Message = "Failed to launch the spot in Correlation",
                    Level = NotificationLevel.Warning,
                    Scope = NotificationScope.Global,
                    Tag = NotificationTag.SimBrowser
                });
            }
        }

#endif

        [RelayCommand]
        private async Task CopyRange()
        {
            // The displayed range is preferred, and the filtered range is used when no displayed
            // model exists.
            var weights = RangeDisplay?.DisplayRangeModel?.ComboRangeWeights ?? RangeDisplay?.FilteredRangeModel?.ComboRangeWeights;
            if (weights is null)
            {
                await _interactionService.AlertAsync("Error", "Range is not available to copy", true);
                return;
            }
            var formatted = RangeFormatter.ToGtoPlusFlopzillaFormat(weights);
            if (!await _clipboardService.SetTextAsync(formatted))
            {
                await _interactionService.AlertAsync("Copy error", "Failed to copy range to clipboard", false);
                return;
            }
            _interactionService.PushNotification(new Notification
            {
                Message = "Range copied to clipboard",
                Level = NotificationLevel.Info,
                Scope = NotificationScope.Tag,
                Tag = NotificationTag.SimBrowser
            });
        }
    }
