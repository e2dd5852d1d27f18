using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.SimBrowser.BoardSolve;
using Belrirel.Ui.Features.SimBrowser.CustomSolves;
using Belrirel.Ui.Features.SimBrowser.Solving;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using NodeId = Poker.Solvers.UniversalSolver.NodeId;
using Path = System.IO.Path;
namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserViewModel
{
    private void UpdateTeltetecHeroCards()
    {
        var session = _teltetecHandBuilder.Current;

        // The hero seat is matched by absolute position. With no hand-builder session, no seat
        // gets forced cards.
        foreach (var player in PokerTableModel.Players)
        {
            if (session is not null
                && player.AbsolutePosition == session.HeroPosition)
            {
                player.SetCards(session.HeroHand);
                player.IsShowingCards = true;
            }
            else
            {
                // Server-table hero cards belong to results, not the Sim
                // Browser's normal card-preview state.
                if (!IsSpotReview)
                    player.IsShowingCards = false;
            }
        }
    }

    [RelayCommand]
    private async Task OpenCustomDrillFromNode(string nodeId)
    {
        if (PokerSim is null || CurrentLibrary is null || IsInCustomSolve)
            return;

        // The login dialog can be dismissed, so login is checked again after it closes. The
        // builder and selected-board drills require a signed-in user.
        await HandleUsersNotLoggedIn();
        if (!_userSessionManager.IsLoggedIn)
            return;

        var drillConfig = CreateDrillConfigurationFromNode(nodeId, usePlaceholdersInBoardCards:true);
        TrackDrillFromSimBrowser(nodeId);

        NavigationRequestMessage.CustomDrillBuilder(drillConfig).Send();
    }

    [RelayCommand]
    private async Task PlayCustomDrillWithSelectedBoard(string nodeId)
    {
        if (PokerSim is null || CurrentLibrary is null || IsInCustomSolve)
            return;

        await HandleUsersNotLoggedIn();
        if (!_userSessionManager.IsLoggedIn)
            return;

        TrackDrillFromSimBrowser(nodeId);
        var drillConfig = CreateDrillConfigurationFromNode(nodeId);
        PlayDrill(drillConfig);
    }

    [RelayCommand]
    private async Task PlayCustomDrillWithRandomLastCard(string nodeId)
    {
        if (PokerSim is null || CurrentLibrary is null || IsInCustomSolve)
            return;

        await HandleUsersNotLoggedIn();
        // Drilling with a random board is offered anonymously too: the signup
        // prompt doesn't gate it.

        TrackDrillFromSimBrowser(nodeId);

        var boardCards = NodeId.GetBoardCards(nodeId).ToList();
        var street = NodeId.GetStreet(nodeId);

        // Unlike the placeholder mode of CreateDrillConfigurationFromNode, only the current
        // street's card is replaced: a turn node keeps its flop and swaps just the fourth card for
        // TURN. Indexing assumes the node carries at least as many board cards as its street has
        // dealt.
        if (street == Street.Flop)
        {
            var boardString = string.Join("", boardCards.Take(3));
            nodeId = nodeId.Replace(boardString, "FLOP");
        }
        if (street == Street.Turn)
        {
            nodeId = nodeId.Replace(boardCards[3], "TURN");
        }
        if (street == Street.River)
        {
            nodeId = nodeId.Replace(boardCards[4], "RIVER");
        }

        // Placeholders are already in the id, so the default mode is used here and nothing is
        // replaced twice.
        var drillConfig = CreateDrillConfigurationFromNode(nodeId);
        PlayDrill(drillConfig);
    }

    [RelayCommand]
    private async Task PlayCustomDrillWithRandomBoard(string nodeId)
    {
        if (PokerSim is null || CurrentLibrary is null || IsInCustomSolve)
            return;

        await HandleUsersNotLoggedIn();
        // Drilling with a random board is offered anonymously too: the signup
        // prompt doesn't gate it.

        TrackDrillFromSimBrowser(nodeId);

        var drillConfig = CreateDrillConfigurationFromNode(nodeId, usePlaceholdersInBoardCards:true);
        PlayDrill(drillConfig);
    }

    private void PlayDrill(DrillConfiguration drillConfig)
    {
        NavigationRequestMessage.DrillTable(new DrillTableRouteState {
            Configuration = drillConfig,
            DrillType = Belrirel.Core.Drills.Models.DrillType.Normal,
        }).Send();
    }

    private void TrackDrillFromSimBrowser(string nodeId)
    {
        _analyticsReporter.ReportDrillFromSimBrowser(
            CurrentLibrary?.Id ?? Guid.Empty,
            CurrentLibrary?.Name ?? "",
            nodeId);
    }

    /// <summary>
    /// Only prompts. It reports nothing back, so callers read IsLoggedIn afterwards.
    /// </summary>
    private async Task HandleUsersNotLoggedIn()
    {
        if(!_userSessionManager.IsLoggedIn)
            await _interactionService.RequestAsync(_loginViewModel, DialogPlacements.FillOnSmall);
    }

    private DrillConfiguration CreateDrillConfigurationFromNode(string nodeId, bool usePlaceholdersInBoardCards = false)
    {
        // The commands test these before awaiting the login prompt. This throw covers anything
        // that reaches here without them.
        if (PokerSim is null || CurrentLibrary is null)
            throw new Exception("PokerSim or Library is not loaded when creating a drill configuration.");
        var heroPosition = NodeId.GetActingPlayerPosition(nodeId, PokerSim.TableSize, PokerSim.StraddleType);

        var street = NodeId.GetStreet(nodeId);

        if (usePlaceholdersInBoardCards)
        {
            var boardCards = NodeId.GetBoardCards(nodeId).ToList();

            // The >= checks stack up, so a river node gets all three placeholders (FLOP, TURN,
            // RIVER) and a flop node only FLOP. The flop placeholder stands for the first three
            // cards joined with no separator.
            if (street >= Street.Flop)
            {
                var boardString = string.Join("", boardCards.Take(3));
                nodeId = nodeId.Replace(boardString, "FLOP");
            }
            if (street >= Street.Turn)
            {
                nodeId = nodeId.Replace(boardCards[3], "TURN");
            }
            if (street >= Street.River)
            {
                nodeId = nodeId.Replace(boardCards[4], "RIVER");
            }
        }

        var drillConfig = new DrillConfiguration
        {
            Name = $"Drill from Sim Browser with nodeId: {nodeId}",
            PreflopOrPostflop = street >= Street.Flop ? PreflopOrPostflop.Postflop : PreflopOrPostflop.Preflop,
            SimStorageLocation = StorageLocation.Local,
            SimLibraryId = CurrentLibrary.Id,
            SimLibrary = CurrentLibrary,
            PokerSimIds = [PokerSim.Id],
            PokerSims = [PokerSim],
            ForcedNodeId = nodeId,
            HeroPosition = heroPosition,
            EndPoint = DrillEndPoint.HandEnd,
            IsForcingRecalcTurns = false,
            IsForcingRecalcRivers = false,
            PreflopHands = [],
            FlopFilter = new FlopFilterOptions(),
            SolverOptions = new BelrirelSolverOptions
            {
                UseRecalcOnTurn = false,
                UseRecalcOnRiver = false,
                Threads = 0,
                AccuracyTurn = 0.5f,
                AccuracyRiver = 0.5f,
                GoSecondsTurn = -1,
                GoSecondsRiver = -1,
            },
        };
        return drillConfig;
    }

    [RelayCommand]
    private async Task CopyNodeId(string nodeId)
    {
        var success = await _clipboardService.SetTextAsync(nodeId);
        if (!success)
            await _interactionService.AlertAsync("Copy error", $"Failed to copy node id '{nodeId}' to clipboard");
    }
    
    [RelayCommand]
    private async Task NavigateUrl(string url) => await _launcherService.LaunchUriAsync(new Uri(url));

    public bool CanRehydrate(RouteState state) => state is SimBrowserRouteState;

    public ValueTask Rehydrate(RouteState state)
    {
        // CanRehydrate and the pattern test are checked together, so any other state type leaves
        // the fields untouched.
        if (!CanRehydrate(state) || state is not SimBrowserRouteState routeState)
            return ValueTask.CompletedTask;

        _spotSimId = routeState.PokerSimId;
        _spotNodeId = routeState.NodeId;
        _spotReview = routeState.SpotReview;
        _routeCustomSolveId = routeState.CustomSolveId;
        // Outside spot review this clears any earlier review path rather than keeping it.
        Navigation.ReviewPathNodeId = IsSpotReview ? _spotNodeId : null;
        return ValueTask.CompletedTask;
    }

    private void ResetState()
    {
        // Navigation lists are reset to empty arrays, not null. Pot and stack sizes are reset to
        // null.
        Navigation.PostflopStartingNodeIds = Array.Empty<string>();
        Navigation.PreflopNodes = Array.Empty<NodeNavigationNode>();
        Navigation.FlopNodes = Array.Empty<NodeNavigationNode>();
        Navigation.TurnNodes = Array.Empty<NodeNavigationNode>();
        Navigation.RiverNodes = Array.Empty<NodeNavigationNode>();
        BoardCards = "";
        Navigation.FlopPotSize = Navigation.TurnPotSize = Navigation.RiverPotSize = null;
        Navigation.FlopStackSize = Navigation.TurnStackSize = Navigation.RiverStackSize = null;
        ClearPlayerStats();
        ClearEquityStats();

        _lastValidStrategyDisplayState = null;
        _resolvedNodeIds.Clear();
        _spotStreetNodes = null;
        _playersCards.Clear();
    }

    
    /// <summary> A flop solve can cover the node that's loaded right now.</summary>
    public bool IsFlopSolveButtonVisible => IsSimResolverEnabled && !IsInCustomSolve;

    /// <summary>
    /// The Edit Solve button exists only while the open solve is a flop
    /// solve being browsed. A flop Solve the user is still setting up has
    /// no submit to edit; a boosted card on the Turn browses an ordinary
    /// Custom Solve line, which has no flop setup to re-open.
    /// </summary>
    public bool IsEditFlopSolveButtonVisible => IsSimResolverEnabled && IsBrowsingFlopSolve;

    /// <summary>True while the open line is a server flop solve being browsed.</summary>
    public bool IsBrowsingFlopSolve => ActiveCustomSolve?.LineRoot is { IsFlopSolve: true };

    /// <summary>
    /// The custom-solve entry point and its list, collapsed together behind
    /// the flag. Teltetec opens this page when unlocking a card, where a share
    /// would open the wrong set of lines.
    /// </summary>
    public bool IsCustomSolvesTabVisible => IsSimResolverEnabled && !IsTeltetecHandBuilderActive;

    public string SimPickerTitle => IsBrowsingFlopSolve ? "Custom solve" : SimFolderName;

    public string SimPickerSubtitle
    {
        get
        {
            var solve = ActiveCustomSolve?.LineRoot;
            // The stack is shown with at most two decimals in invariant culture: 100 shows "100bb"
            // and 100.5 shows "100.5bb". The board is used when there is no label.
            return solve is { IsFlopSolve: true }
                ? $"{solve.Label ?? solve.Board} · {solve.Setup.EffectiveStack.ToString("0.##", CultureInfo.InvariantCulture)}bb"
                : SimLibraryShortName;
        }
    }
    public CustomSolvesListModel CustomSolves { get; }

    /// <summary>The shape a row click or a reopen needs from a listed solve.</summary>
    private CustomSolve ToListedSolve(FlopSolveView view, int tableSize, PokerSim pokerSim)
    {
        var positions = PokerHelper.GetAbsolutePositions(tableSize);
        var seats = SolveSeats.For(view.Seats!, positions);
        // Sorting gives the same board string whatever order the server lists the cards in.
        var board = string.Concat(PokerHelper.SortCards(view.Board));
        var setup = _simResolverService.GetNewSpotSetup(
                pokerSim.Id,
                view.Label ?? board,
                seats.Oop.ToString(),
                seats.Ip.ToString(),
                view.PotBb,
                view.EffectiveStackBb)
            with
            {
                Board = board,
            };
        // The flop solve has no parent line, so Continues is null.
        return new CustomSolve(view.Id, Street.Flop, setup.BaseNodeId, pokerSim.Id, board, setup, null, view.RootNodeId, view.Label, seats.PlayerNames, positions);
    }

    /// <summary>
    /// A listed flop solve, its table seats read from the root node when
    /// this client never opened it.
    /// </summary>
    private async Task<CustomSolve?> FlopSolveFor(FlopSolveView view, PokerSim pokerSim)
    {
        // A registry hit counts only for the same sim. Its label is replaced with the listed one
        // so that a rename made in the flyout wins.
        if (_flopSolveService.Reopen(view.Id) is { SourcePokerSimId: var sourceId } reopened && sourceId == pokerSim.Id)
            return reopened with { Label = view.Label };

        var response = await _flopSolveService.GetNodeAsync(view.Id, view.RootNodeId, _cts.Token);
        // Without a readable root table, the seat count is unknown and the solve is not shown.
        return !response.IsError && response.Value.Table is { Seats: var seats }
            ? ToListedSolve(view, seats.Count, pokerSim)
            : null;
    }

    /// <summary>
    /// Re-open a solve by id: this session's registry first, then the
    /// server. A flop solve a user is still setting up was deliberately
    /// never recorded anywhere.
    /// </summary>
    private async Task<CustomSolve?> ReopenSolve(Guid solveId, PokerSim pokerSim)
    {
        // This session's flop registry is tried first, then the custom-solve service.
        var solve = _flopSolveService.Reopen(solveId) ?? await _customSolveService.ReopenAsync(solveId, _cts.Token);
        // A null solve also fails this comparison and falls through to the server lookup.
        if (solve?.SourcePokerSimId == pokerSim.Id)
            return solve;

        // Another sim's Custom Solve is theirs, not ours to recreate.
        if (!IsSimResolverEnabled)
            return null;

        var snapshot = await _flopSolveService.GetAsync(solveId, _cts.Token);
        // Failed or cancelled solves are never reopened from the server snapshot.
        if (snapshot.IsError || snapshot.Value.Status is "failed" or "cancelled")
            return null;

        return await FlopSolveFor(snapshot.Value, pokerSim);
    }

    // A listed Solve from the flyout: re-open it and show its root. Also the
    // empty state's Try again.
    private async Task OpenListedSolve(FlopSolveView view)
    {
        // Closes the flyout before the guards, so it also closes when nothing opens.
        CloseSimPicker();

        // Clicking the already open solve, or clicking while navigation is held, does nothing.
        if (ActiveCustomSolve?.SolveId == view.Id
            || PokerSim is null
            || _librarySolver is null
            || IsNavigationHeld)
            return;

        var solve = await FlopSolveFor(view, PokerSim);
        if (solve is null)
        {
            await _interactionService.AlertAsync("Custom solve", "Couldn't open this solve. Try again.");
            return;
        }

        // A completed line replaces the setup preview. Clear it before entering
        // the line so its finished result can restore the skipped post-flop page.
        ClearSpotReviewState();

        if (await TryBrowseSolve(solve, restoreRunningRequest: true))
            return;

        // A failed browse leaves a partly entered line, so it is reset before the alert.
        await ResetLine();
        await _interactionService.AlertAsync("Custom solve", "Couldn't open this solve. Try again.");
    }

    // The "+ New Solve" row keeps its slot and starts blank.
    private async Task StartSolveFromList()
    {
        CloseSimPicker();
        await NewCustomSolve();
    }

    // A rename made in the flyout reaches the open line.
    private void OnSolveRenamed(FlopSolveView view)
    {
        // Records are immutable, so the label change is made by reassigning a copy.
        if (ActiveCustomSolve is { } line && line.SolveId == view.Id)
            ActiveCustomSolve = line with { Label = view.Label };
    }

    /// <summary>
    /// The table comes from the root node, not the sim: a flop solve runs at
    /// its own table size, with its own straddle positions. A no-op when the
    /// root shares the sim's table; light atop <see cref="PokerTableModel.SetupTable"/>.
    /// </summary>
    private async Task SeatTableFor(GameState gameState)
    {
        var tableSize = gameState.Players.Count;
        // Only the seat count is compared, so a root with the sim's table size keeps the current
        // table untouched.
        if (tableSize == PokerTableModel.TableSize)
            return;

        // The sim's straddle applies only at the sim's own table size; any other size is seated
        // with no straddle.
        var straddle = tableSize == PokerSim?.TableSize ? PokerSim.StraddleType : StraddleType.None;

        var seats = gameState.Players.ToDictionary(player => player.AbsolutePosition, player => player.ChipsInStack);
        await PokerTableModel.SetupTable(tableSize, seats, AbsolutePosition.UTG, [], straddle);

        // Runs after SetupTable so avatars attach to the rebuilt seats.
        LoadPlayerAvatars();
    }

    /// <summary>
    /// A cancelled flop solve lands in the flyout's failed tab, where its
    /// Try again reads its parameters from the server. <c>false</c> when the
    /// user keeps it solving, leaving the row in the list.
    /// </summary>
    private async Task<bool> CancelListedSolve(FlopSolveView view)
    {
        // The open solve goes through the page's own cancel flow, which replaces this prompt.
        if (ActiveCustomSolve?.SolveId == view.Id)
        {
            await CancelFlopSolve();
            return true;
        }

        var choice = await _interactionService.PromptAsync(
            new PromptChoice("Cancel solve", null, "Keep solving"),
            "Cancel this solve?",
            "It stops on the server.");
        if (choice != PromptResult.Accepted)
            return false;

        var response = await _flopSolveService.CancelAsync(view.Id, _cts.Token);
        // A Conflict response raises no alert, and every path past the prompt reports the row as
        // cancelled, including errors.
        if (response.IsError && response.Error.StatusCode is not System.Net.HttpStatusCode.Conflict)
            await _interactionService.AlertAsync("Error", $"Failed to cancel the solve: {response.Error.Details}", true);
        return true;
    }

    private ISimBrowserSolver CreateCustomSolver(
        ISimBrowserSolver librarySolver,
        CustomSolve solve,
        PokerSim pokerSim)
    {
        // A re-opened continuation's own library context is an ancestor
        // line's, with the wrong table size, so every node above the
        // boundary is the ancestor's and goes through the ancestor's
        // solver.
        var baseSolver = solve.Continues is { } ancestor
            ? CreateCustomSolver(librarySolver, ancestor, pokerSim)
            : librarySolver;
        // Flop solves and ordinary custom solves read their nodes from different services.
        ISolveNodeService nodeService = solve.IsFlopSolve ? _flopSolveService : _customSolveService;
        return new FlopSolveSimBrowserSolver(
            baseSolver,
            solve,
            nodeService,
            solve.LineRoot.TableSeats ?? PokerHelper.GetAbsolutePositions(pokerSim.TableSize, pokerSim.StraddleType));
    }

    /// <summary>
    /// Rake is a property of the sim setup, applied to every solve built on
    /// it. A new spot keeps its own settings.
    /// </summary>
    private static SimResolverSetup WithSimRake(SimResolverSetup setup, PokerSim pokerSim)
    {
        // Rake settings come from the sim only when it has rake. With a zero sim rake, IncludeRake
        // becomes false but the stored percent and cap are kept. The cap is taken from the sim
        // only when both rake and cap are above zero.
        return setup.IsNewSpot
            ? setup
            : setup with
            {
                Advanced = setup.Advanced with
                {
                    IncludeRake = pokerSim.Rake > 0f,
                    RakePercent = pokerSim.Rake > 0f ? FromSim(pokerSim.Rake) : setup.Advanced.RakePercent,
                    RakeCapBb = pokerSim.Rake > 0f && pokerSim.RakeCap > 0f
                        ? FromSim(pokerSim.RakeCap)
                        : setup.Advanced.RakeCapBb,
                },
            };
    }

    /// <summary>
    /// Starts from the stored default advanced settings, then applies the sim's rake on top.
    /// </summary>
    private static SimResolverAdvancedSettings DefaultAdvancedFor(
        SimResolverSetup setup,
        PokerSim pokerSim) =>
        WithSimRake(
                setup with { Advanced = CustomSolveSizingStore.Defaults().Advanced },
                pokerSim)
            .Advanced;

    /// <summary>
    /// Goes through the invariant string instead of a plain cast so the double keeps the float's
    /// short decimal form: 0.05f cast directly gives 0.05000000074505806, but "0.05" parsed gives
    /// 0.05.
    /// </summary>
    private static double FromSim(float value) =>
        double.Parse(value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

    // Builds a new Custom Solve on the flop for a heads-up node; a submit
    // creates the solve and opens its flop root.
    [RelayCommand]
    private async Task OpenFlopSolve()
    {
        if (IsShowingBoardSelector || PokerSim is not { } pokerSim
            || Navigation.FlopChanceNodeId is not { } dealNodeId)
            return;
        // Counted at the flop chance node: exactly two players must still be active there.
        if (NodeId.GetActivePlayersAtNode(dealNodeId, pokerSim.TableSize, pokerSim.StraddleType).Count != 2)
        {
            await _interactionService.AlertAsync(
                "Heads-up only",
                "Custom flop solves need exactly two players on the flop.");
            return;
        }

        var result = await RequestCustomSolveDialog(() => new BoardSolveDialogViewModel(
            "",
            BoardSolveMode.FlopSolve,
            (() => LoadCustomSizeSolve(dealNodeId)),
            submitRequest: setup => _flopSolveService.SubmitAsync(setup, _cts.Token),
            sizingMemory: _simResolverService.RememberSizing), string.Concat(Navigation.FlopCards));
        // The page may have been released while the dialog was open; nothing is opened onto it
        // then.
        if (_isReleased)
            return;
        if (result?.FlopSolve is { } solve)
            await OpenSubmittedFlopSolve(solve, buildingEdit: false);
    }

    // Re-opens the setup the card's open line was created with; the
    // submit edits that same solve in place rather than creating anew.
    [RelayCommand]
    private async Task EditFlopSolve()
    {
        if (IsShowingBoardSelector
            || IsNavigationHeld
            || PokerSim is not { } pokerSim
            || ActiveCustomSolve?.LineRoot is not { IsFlopSolve: true } edited)
            return;
        var result = await RequestCustomSolveDialog(() => new BoardSolveDialogViewModel(
            "",
            BoardSolveMode.EditFlopSolve,
            () => LoadFlopSolveSetup(edited, pokerSim),
            submitRequest: setup => _flopSolveService.SubmitAsync(setup, _cts.Token)), null);
        if (_isReleased)
            return;
        if (result?.FlopSolve is { } solve)
            await OpenSubmittedFlopSolve(solve, buildingEdit: true);
    }
}
