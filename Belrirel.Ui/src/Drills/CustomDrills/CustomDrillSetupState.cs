using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers;
using Poker.Solvers.UniversalSolver;
using R3;
using Serilog;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

/// <summary>
/// Observable state for the drill setup controls.
/// </summary>
public partial class CustomDrillSetupState : ObservableObject, IDisposable
{
    /// <summary>
    /// Set only when navigating to this node hit a rate limit. It lets the same node be navigated
    /// again even though CustomNodeId already equals it.
    /// </summary>
    private string? _rateLimitedNodeId;
    private readonly IDrillNavigationSource _navigation;
    private readonly ILogger<CustomDrillSetupState> _logger;
    private readonly SimLibrary _simLibrary;
    private readonly ISimManagerFactory _simManagerFactory;
    private bool _hasNavigationSim;
    private IInteractionService _interactionService;
    private string? _lastStartingAction;
    /// <summary>
    /// A line armed by a stack change and waiting for the next NodeNavigation pass to replay it.
    /// While it is non-null, OnSelectedPokerSimChanged does not capture another line.
    /// </summary>
    private CarriedLine? _carriedLine;
    /// <summary>
    /// The line being replayed right now. If another stack pick lands mid-restore, this full line
    /// is carried on instead of the half-rebuilt tree.
    /// </summary>
    private CarriedLine? _restoringLine;
    /// <summary>
    /// The collection instance whose CollectionChanged is subscribed. It may differ from
    /// SelectedHands until HookSelectedHands runs.
    /// </summary>
    private ObservableCollection<string>? _hookedSelectedHands;

    /// <summary>
    /// While true, InvalidateDrillState only accumulates flags and sends no request to the
    /// pipeline.
    /// </summary>
    private bool _isUpdatingSetup;
    /// <summary>
    /// Accumulated change flags. Invalidations OR bits in; a cascade pass takes and clears them.
    /// </summary>
    private SetupChanges _pendingChanges;

    // Bound on the number of full passes over the setup chain triggered by invalidations. The
    // cascade is usually a couple of passes; this only trips on a feedback loop.
    private const int MaxCascadeRounds = 8;

    private bool _isActive = true;

    /// <summary>
    /// Raised when the solver fails while navigating the action tree.
    /// </summary>
    public event EventHandler<SolverLoadException>? NavigationSolverError;

    /// <summary>
    /// True while this instance's setup controls are the visible ones. Becoming active with
    /// pending changes requests a recomputation pass.
    /// </summary>
    public bool IsActive
    {
        get => _isActive;
        set
        {
            if (_isActive == value)
            {
                return;
            }

            _isActive = value;

            // Only activation with pending work asks for a pass, and only when nothing is applying
            // changes or loading a config. Before StartMonitoringChanges the subject is null, so
            // nothing is sent.
            if (value && _pendingChanges != SetupChanges.None && !_isUpdatingSetup && !IsLoadingConfig)
            {
                _drillSetupChanges?.OnNext(Unit.Default);
            }
        }
    }

    /// <summary>
    /// Total number of passes the invalidation loop has run.
    /// </summary>
    public int InvalidationPassCount { get; private set; }

    /// <summary>
    /// True when no setup change is being applied or waiting to be applied.
    /// </summary>
    public bool IsCascadeIdle => !_isUpdatingSetup && _pendingChanges == SetupChanges.None;

    /// <summary>
    /// Window over which a burst of invalidations is coalesced into one recomputation pass.
    /// </summary>
    public static readonly TimeSpan DefaultCoalescingWindow = TimeSpan.FromMilliseconds(100);

    /// <summary>
    /// The bit order is the cascade order. ApplySetupChangesAsync compares with &gt;=, so a set bit
    /// runs its own step and every step with a lower bit. For example, PokerSim (128) runs every
    /// step. CustomNodeId | DrillEndpoint (9) runs only the hero and villain steps, because 9 &gt;=
    /// 4 and 9 &gt;= 2 but 9 &lt; 16. DrillEndpoint alone (1) only re-checks readiness. A new flag
    /// must be placed by where its step belongs in the chain. All passes every &gt;= check.
    /// </summary>
    [Flags]
    private enum SetupChanges : uint
    {
        None = 0,
        DrillEndpoint = 1 << 0,
        VillainPosition = 1 << 1,
        HeroPosition = 1 << 2,
        CustomNodeId = 1 << 3,
        NodeNavigation = 1 << 4,
        StartingAction = 1 << 5,
        StartingStreet = 1 << 6,
        PokerSim = 1 << 7,
        All = uint.MaxValue
    }

    /// <summary>
    /// The user's picks that apply to any stack, captured so they can be carried over while
    /// swapping stack sizes. No sim list - the page already knows it.
    /// </summary>
    public sealed record SetupCarryOver(
        string? StartingAction,
        AbsolutePosition? HeroPosition,
        AbsolutePosition? VillainPosition,
        DrillEndPoint EndPoint,
        CarriedLine? Line);

    /// <summary>
    /// The user's picked action line: one segment per node traversed from the tree root - the
    /// action nodes and, under "Any", each chosen next-street card. <see cref="Labels"/> parallels
    /// the action segments, for notifications.
    /// </summary>
    public sealed record CarriedLine(IReadOnlyList<NodeLineStep> Steps, IReadOnlyList<string> Labels);

    /// <summary>
    /// Captures the user's carry-over-safe picks.
    /// </summary>
    public SetupCarryOver CaptureCarryOver() =>
        new(
            SelectedStartingAction,
            SelectedHeroPosition?.HasValue == true ? SelectedHeroPosition.Value : null,
            SelectedVillainPosition?.HasValue == true ? SelectedVillainPosition.Value : null,
            SelectedDrillEndpoint,
            CaptureLine());

    /// <summary>
    /// Arms the carry-over. A carried line is restored once the node navigation has been reloaded.
    /// </summary>
    public void ApplyCarryOver(SetupCarryOver carry)
    {
        SelectedStartingAction = carry.StartingAction;
        SelectedDrillEndpoint = carry.EndPoint;
        // A position is applied only if the new option list has that concrete seat. A null carried
        // position matches nothing, so the current pick stays.
        var hero = HeroPositionSelection.Options.FirstOrDefault(o =>
            o.HasValue && o.Value == carry.HeroPosition);
        if (hero != null)
        {
            SelectedHeroPosition = hero;
        }

        var villain = VillainPositionSelection.Options.FirstOrDefault(o =>
            o.HasValue && o.Value == carry.VillainPosition);
        if (villain != null)
        {
            SelectedVillainPosition = villain;
        }

        if (carry.Line != null)
        {
            _carriedLine = carry.Line;
            InvalidateDrillState(SetupChanges.NodeNavigation);
        }
    }

    /// <summary>
    /// Snapshots the chosen action line from whatever the nodes selector already loaded -
    /// its action nodes and the cards of any street already entered. Null for fixed starting
    /// actions: those navigate to a single known line and nothing needs replaying.
    /// </summary>
    private CarriedLine? CaptureLine()
    {
        // A Custom line still at the root ("r:0") has nothing to replay.
        if (SelectedStartingAction != "Custom" || CustomNodeId == "r:0")
        {
            return null;
        }

        // The segment path is the node ids: every node on the chosen line - from the root
        // through the current node - has been loaded into these lists.
        var nodesById = new Dictionary<string, NodeNavigationNode>();
        // Keyed by id, so an id listed on several streets keeps the last one seen.
        foreach (var node in Navigation.PreflopNodes.Concat(Navigation.FlopNodes)
                     .Concat(Navigation.TurnNodes).Concat(Navigation.RiverNodes))
        {
            nodesById[node.NodeId] = node;
        }

        var steps = NodeLineTranslator.CaptureSteps(CustomNodeId, nodesById.GetValueOrDefault);
        if (steps == null || steps.Count == 0)
        {
            return null;
        }

        var labels = new List<string>(steps.Count);
        // The path id is rebuilt the same way node ids are built, by appending each segment. For
        // example, steps "b1212" and "r3" look up "r:0:b1212" and then "r:0:b1212:r3".
        var pathId = "r:0";
        foreach (var step in steps)
        {
            pathId += ":" + step.Segment;
            // Card steps get a fixed label. An action whose node isn't in the listing falls back
            // to "the next action" inside DescribeStep.
            labels.Add(step.IsCards ? "the next street" : DescribeStep(nodesById.GetValueOrDefault(pathId)));
        }

        return new CarriedLine(steps, labels);
    }

    private static string DescribeStep(NodeNavigationNode? node)
    {
        if (node?.ActionType is not { } action)
        {
            return "the next action";
        }

        // Postflop bets and raises show percent of pot, e.g. PercentOfPot 0.75 → " 75% pot".
        // Otherwise chips are shown over the big blind in chips, e.g. 250 / 100 → " 2.5bb", and
        // only when the blind is above zero. Other actions show no size.
        var size = action is ActionType.Bet or ActionType.Raise
            ? (node.Street != Street.Preflop && node.PercentOfPot is { } pct)
                ? $" {pct * 100f:0}% pot"
                : node is { ChipAmount: { } chipAmount, BbInChips: > 0 }
                    ? $" {chipAmount / node.BbInChips!.Value:0.##}bb"
                    : ""
            : "";
        // TrimStart drops the leading space left when PlayerPosition renders empty.
        return $"{node.PlayerPosition} {action.ToString().ToLowerInvariant()}{size}".TrimStart();
    }

    /// <summary>
    /// Matches the carried steps against the new sim, loads the tree down to the deepest match, and
    /// tells the user where the line stops.
    /// </summary>
    private async Task RestoreCarriedLineAsync(CarriedLine carried, CancellationToken token)
    {
        var (nodeId, unmatchedIndex) = await MatchCarriedLineAsync(carried.Steps, token);
        // "r:0" means not even the first step matched, so the freshly reset tree is left as it is.
        if (nodeId != "r:0")
        {
            var loadResult = await SequentiallyLoadNavigationNodes(nodeId);
            // A new stack pick supersedes the line on the wire; don't restore onto it.
            if (IsSupersededByNewStackPick())
            {
                return;
            }

            if (loadResult.IsError)
            {
                _logger.LogWarning(loadResult.Error.Exception,
                    "Failed to replay a carried line {NodeId}: {Details}", nodeId, loadResult.Error.Details);
                // On a failed replay, fall back to the root and a clean preflop listing so the
                // tree doesn't show a partial line.
                CustomNodeId = "r:0";
                await UpdateNodeNavigationWithReset(token);
                PushLineNotification("Couldn't carry your line over to this stack. It starts from the beginning.");
                return;
            }
        }

        // No notification when every step matched, or when a newer stack pick has taken over.
        if (unmatchedIndex is not { } dropped || IsSupersededByNewStackPick())
        {
            return;
        }

        var stackLabel = SelectedPokerSim is { } sim ? $"{sim.BiggestStack:0.##}bb" : "this stack";
        // Card steps have no entry in Labels, so they get their own message. Action steps index
        // Labels by the step's position.
        PushLineNotification(carried.Steps[dropped].IsCards
            ? $"Your line stops before the next street: {stackLabel} has no solution past it."
            : $"Your line stops before {carried.Labels[dropped]}: there's no close match at {stackLabel}.");
    }

    /// <summary>
    /// A stack pick landing mid-restore supersedes the restore: the restore captured the old
    /// stack's line and must not overwrite the user's fresh choices.
    /// </summary>
    private bool IsSupersededByNewStackPick() => _carriedLine != null;

    /// <summary>
    /// Replays the steps from the tree root on the sim being set up.
    /// Returns the deepest node reached and the index of the step that couldn't be matched, if any.
    /// </summary>
    private async Task<(string NodeId, int? UnmatchedIndex)> MatchCarriedLineAsync(
        IReadOnlyList<NodeLineStep> steps, CancellationToken token)
    {
        // Only preflop nodes seed the lookup. Each card step adds the listing of the street it
        // enters, so later action steps can find their parent.
        var nodesById = new Dictionary<string, NodeNavigationNode>();
        foreach (var node in Navigation.PreflopNodes)
        {
            nodesById[node.NodeId] = node;
        }

        // Ids are rebuilt segment by segment: every node's id is its parent's id plus its own segment.
        var currentId = "r:0";
        for (var i = 0; i < steps.Count; i++)
        {
            var step = steps[i];
            try
            {
                if (step.IsCards)
                {
                    // Cards can hang off a preflop node only when that node is one of this sim's
                    // postflop starting lines.
                    if (NodeId.GetStreet(currentId) == Street.Preflop &&
                        !Navigation.PostflopStartingNodeIds.Contains(currentId))
                    {
                        // The street root wasn't loaded in this sim - nothing to attach cards to.
                        return (currentId, i);
                    }

                    var streetId = currentId + ":" + step.Segment;
                    var streetNodes = await _navigation.GetAllPostflopNodesAsync(streetId, token);
                    foreach (var model in streetNodes.ToNodeNavigationNodes(UserConfig.Settings.BetSizeDisplayMode))
                    {
                        nodesById[model.NodeId] = model;
                    }

                    currentId = streetId;
                    continue;
                }

                if (!nodesById.TryGetValue(currentId, out var parent))
                {
                    return (currentId, i);
                }

                // Preflop children are matched with the help of the parent's frequencies.
                IReadOnlyDictionary<string, float>? parentFrequencies = NodeId.GetStreet(currentId) == Street.Preflop
                    ? await _navigation.GetPreflopFrequenciesAsync(currentId)
                    : null;

                var match = NodeLineTranslator.MatchChild(parent, step, parentFrequencies);
                if (match == null)
                {
                    return (currentId, i);
                }

                currentId = match.NodeId;
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _logger.LogWarning(ex, "Failed to match a carried line at {NodeId}", currentId);
                return (currentId, i);
            }
        }

        // A null index means every step matched.
        return (currentId, null);
    }

    private void PushLineNotification(string message)
    {
        // Global scope with the drills tag.
        _interactionService.PushNotification(
            new Notification
            {
                Message = message,
                Level = NotificationLevel.Info,
                Scope = NotificationScope.Global,
                Tag = NotificationTag.Drills
            },
            NotificationTarget.Local);
    }

    /// <summary>
    /// Null until StartMonitoringChanges. Until then, invalidations only pile up in
    /// _pendingChanges.
    /// </summary>
    private Subject<Unit>? _drillSetupChanges;

    private readonly TimeSpan _coalescingWindow;

    public CustomDrillSetupState(
        SimLibrary simLibrary,
        ISimManagerFactory simManagerFactory,
        FlopFilterViewModel flopFilterVm,
        IInteractionService interactionService,
        IDrillNavigationSource navigation,
        ILogger<CustomDrillSetupState> logger,
        TimeSpan? coalescingWindow = null)
    {
        _simLibrary = simLibrary;
        _simManagerFactory = simManagerFactory;
        _navigation = navigation;
        // Both event subscriptions are undone in Dispose.
        _navigation.SimDownloadStatusChanged += OnSimDownloadStatusChanged;
        FlopFilterVm = flopFilterVm;
        FlopFilterVm.FlopFilterUpdated += OnFlopFilterUpdated;
        _interactionService = interactionService;
        _logger = logger;
        _coalescingWindow = coalescingWindow ?? DefaultCoalescingWindow;

        // Subscribe to options requests
        StackOptions.SelectionRequested += option => SelectedPokerSim = option.Value;
        StartingStreetSelection.SelectionRequested += option => SelectedStartingStreet = option.Value;
        StartingActionSelection.SelectionRequested += option => SelectedStartingAction = option.Value;
        HeroPositionSelection.SelectionRequested += option => SelectedHeroPosition = option;
        VillainPositionSelection.SelectionRequested += option => SelectedVillainPosition = option;
        DrillEndpointSelection.SelectionRequested += option => SelectedDrillEndpoint = option.Value;
        OpponentPreflopBehaviorSelection.SelectionRequested += option => SelectedOpponentPreflopBehavior = option.Value;

        DrillEndpointSelection.SetOptions(Enum.GetValues<DrillEndPoint>());
        DrillEndpointSelection.SetSelection(SelectedDrillEndpoint);
        OpponentPreflopBehaviorSelection.SetOptions([
            OpponentPreflopBehavior.Realistic,
            OpponentPreflopBehavior.ForcePreflopHeroDecision,
            OpponentPreflopBehavior.ReducedFolding
        ]);
        OpponentPreflopBehaviorSelection.SetSelection(SelectedOpponentPreflopBehavior);

        // NavigateToNodeCommand is generated from the [RelayCommand] method NavigateToNode.
        Navigation = new NodeNavigationModel
        {
            NodeSelectedCommand = NavigateToNodeCommand,
            PreflopFrequencySource = ComputePreflopFrequenciesAsync
        };

        // Largest stack first. PokerSims must be filled before SelectedPokerSim so the stack
        // selector has options when the selection is set. The library needs at least one sim,
        // because First throws on an empty list.
        PokerSims = [.. simLibrary.PokerSims.OrderByDescending(s => s.BiggestStack)];
        // Assigning here fires OnSelectedPokerSimChanged. With no subject yet, that only records a
        // pending PokerSim change.
        SelectedPokerSim = simLibrary.PokerSims.FirstOrDefault(sim => sim.Id == UserConfig.Settings.PreviousPokerSimId) ?? PokerSims.First();
        InitializePositionOptions();
    }

    /// <summary>
    /// Creates the configuration for the drill based on current UI state,
    /// converting the UI state back into a configuration object.
    /// </summary>
    /// <returns>
    /// A DrillConfiguration with the current UI state, or null if required values are missing
    /// </returns>
    /// <remarks>
    /// Example of simple usage:
    /// <code>
    /// var config = drillSetup.CreateDrillConfig();
    /// if (config != null) StartDrill(config);
    /// </code>
    /// </remarks>
    public DrillConfiguration? CreateDrillConfig()
    {
        // Null means the drill can't start: no street, no sim, or no starting node could be
        // derived.
        if (SelectedStartingStreet is not { } startingStreet || SelectedPokerSim is null)
        {
            return null;
        }

        var forcedNodeId = GetStartingNodeId();

        if (forcedNodeId.IsError)
        {
            return null;
        }

        return new()
        {
            PreflopOrPostflop = startingStreet,
            SimLibraryId = _simLibrary.Id,
            PokerSimIds = [SelectedPokerSim.Id],
            PokerSims = [SelectedPokerSim],
            ForcedNodeId = forcedNodeId.Value,
            HeroPosition = SelectedHeroPosition?.HasValue == true ? SelectedHeroPosition.Value : null,
            VillainPosition = SelectedVillainPosition?.HasValue == true ? SelectedVillainPosition.Value : null,
            EndPoint = SelectedDrillEndpoint,
            RecalcConfigurationId = null,
            IsForcingRecalcTurns = false,
            IsForcingRecalcRivers = false,
            SolverOptions = new BelrirelSolverOptions {FeatureContext = BelrirelFeature.CustomDrills},
            PreflopHands = [.. SelectedHands],
            FlopFilter = FlopFilter
        };
    }

    /// <summary>
    /// Updates the setup controls to match a drill configuration and returns its possible initialization errors.
    /// </summary>
    /// <param name="config">The drill configuration</param>
    /// <returns>
    /// Any possible error that may have occured during initialization. Success result otherwise
    /// </returns>
    /// <example>
    /// <code>
    /// var configResult = await drillService.LoadConfigurationAsync(id);
    /// var result = config.WhenSuccess(async x => await drillSetup.InitializeAsync(x));
    /// if (result.IsError) HandleError(result.Error);
    ///
    /// // or simply use the shorthand:
    /// var result = await drillSetup.InitializeAsync(configResult());
    /// if (result.IsError) HandleError(result.Error);
    /// </code>
    /// </example>
    public async Task<Result<ApiError>> InitializeAsync(DrillConfiguration? config = null)
    {
        // Without a configuration, a preflop root drill is used. Monitoring starts only after a
        // successful load, so the loading writes don't each trigger a pass.
        var initResult = await InitializeDrillConfigAsync(config ?? CreateDefaultDrillConfiguration());
        if (initResult.IsError)
        {
            return initResult;
        }

        StartMonitoringChanges();

        return Result<ApiError>.Success();
    }

    private void HookSelectedHands()
    {
        // CommunityToolkit's OnSelectedHandsChanging/Changed hooks no-op when the value's
        // reference is unchanged. Stale CollectionChanged subscriptions on the previous
        // collection then mask UpdateCanStartDrill from firing when hands are removed.
        // We always route subscriptions through here so the current instance is hooked.
        if (ReferenceEquals(_hookedSelectedHands, SelectedHands))
        {
            return;
        }

        if (_hookedSelectedHands != null)
        {
            _hookedSelectedHands.CollectionChanged -= OnSelectedHandsCollectionChanged;
        }

        _hookedSelectedHands = SelectedHands;
        _hookedSelectedHands.CollectionChanged += OnSelectedHandsCollectionChanged;
    }

    private void OnSelectedHandsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // The hook never recomputes anything structural, so it must never reload the solver;
        // a full invalidation here would re-enter the setup-change loop mid-apply.
        UpdateCanStartDrill();
    }

    /// <summary>
    /// Start monitoring values that may require an updated solver
    /// </summary>
    /// <remarks>
    /// At instantiation, we intentially attach event handling after initializing values in <see cref="InitializeAsync(DrillConfiguration?)"/>, otherwise solver is created
    /// repeatedly due to triggered event handling.
    /// </remarks>
    private void StartMonitoringChanges()
    {
        // Re-initialising replaces the whole pipeline. The old subject is disposed with the old
        // subscriptions, so only one pipeline ever runs passes.
        _subscriptions?.Dispose();
        _subscriptions = new CompositeDisposable();

        _drillSetupChanges = new Subject<Unit>();
        _drillSetupChanges.DisposeWith(_subscriptions);

        // Invalidations inside one coalescing window (100 ms by default) arrive as a single chunk
        // and give one pass. Empty chunks are dropped. The pass is run on the synchronization
        // context current at subscription so it can touch bound properties.
        _drillSetupChanges
            .Chunk(_coalescingWindow) // Buffer over the coalescing window
            .Where(ticks => ticks.Length > 0)
            .ObserveOnCurrentSynchronizationContext()
            .SelectAwait(async (_, token) =>
            {
                await OnCustomDrillInvalidated(token);
                return Unit.Default;
            })
            .Subscribe()
            .DisposeWith(_subscriptions);

        HookSelectedHands();
    }

    private void InitializePositionOptions()
    {
        // The positions come from the library's table size and straddle type. Each option list
        // starts with the "Any" entry.
        var positions = PokerHelper.GetAbsolutePositions(_simLibrary.TableSize, _simLibrary.StraddleType);

        // A local function so each group gets its own option objects. IsSelectable changes on hero
        // options then never leak into villain options.
        List<SelectionOption<AbsolutePosition>> BuildPositionOptions() =>
            [.. positions
                .Select(position => new SelectionOption<AbsolutePosition>(position, null))
                .Prepend(new SelectionOption<AbsolutePosition>(SelectionOptionKind.Any, null))];

        HeroPositionSelection.SetOptions(BuildPositionOptions());
        HeroPositionSelection.SetSelection(SelectedHeroPosition);
        VillainPositionSelection.SetOptions(BuildPositionOptions());
        VillainPositionSelection.SetSelection(SelectedVillainPosition);
    }

    /// <summary>
    /// Invalidation entry point for the drill setup chain. Drains the pending set to a fixed
    /// point: a pass can itself produce new pending changes, which the cascade re-runs
    /// immediately rather than leaving stale state behind.
    ///
    /// Cascade overview:
    /// 1. PokerSim          → <see cref="UpdateSolver"/>, <see cref="UpdateFlopFilter"/>
    /// 2. StartingStreet    → <see cref="UpdateStartingStreet"/>
    /// 3. StartingAction    → <see cref="UpdateStartingAction"/>
    /// 4. NodeNavigation    → <see cref="UpdateNodeNavigationWithReset"/>
    /// 5. HeroPosition      → <see cref="UpdateHeroPosition"/>
    /// 6. VillainPosition   → <see cref="UpdateVillainPosition"/>
    /// Each step checks dependencies and skips if the dependency is null; a redundant pass is
    /// therefore a cheap no-op.
    /// </summary>
    /// <param name="token"></param>
    /// <returns></returns>
    private async Task OnCustomDrillInvalidated(CancellationToken token)
    {
        // A public count of passes run.
        ++InvalidationPassCount;

        // Taking only what's pending now means changes arriving while this pass awaits are held
        // for the next one instead of being dropped or cutting this pass off half-way.
        var result = await RunCascadeToFixedPointAsync(
            Interlocked.Exchange(ref _pendingChanges, SetupChanges.None), null, token);

        if (result.IsError)
        {
            await _interactionService.AlertAsync("Loading Error", result.Error.Details);
            _logger.LogError(result.Error.Exception, "The drill setup cascade ended in an error: {Details}",
                result.Error.Details);
        }
    }

    /// <summary>
    /// Drains invalidations to a fixed point: passes repeat while changes are pending. Only the
    /// first pass replays the saved node trail.
    /// </summary>
    private async Task<Result<ApiError>> RunCascadeToFixedPointAsync(
        SetupChanges changes, string? savedNodeTrail, CancellationToken token)
    {
        // Each round applies the changes pending at its start. The loop ends when a round leaves
        // nothing pending, or after MaxCascadeRounds rounds.
        var round = 0;
        while (round < MaxCascadeRounds)
        {
            if (changes == SetupChanges.None)
            {
                return Result<ApiError>.Success();
            }

            // Changes raised while this pass runs are collected for the next round.
            _pendingChanges = SetupChanges.None;

            var result = await ApplySetupChangesAsync(changes, savedNodeTrail, token);
            if (result.IsError)
            {
                // An error drops whatever the failed pass raised, so no stale flags trigger a
                // later pass.
                _pendingChanges = SetupChanges.None;
                return result;
            }

            // The saved node trail is replayed only in the first round. Later NodeNavigation
            // rounds reset the tree instead.
            savedNodeTrail = null;
            changes = _pendingChanges;
            ++round;
        }

        _logger.LogWarning("The drill setup cascade did not settle after {Rounds} rounds; still pending: {Pending}.",
            MaxCascadeRounds, _pendingChanges);
        // Past the cap, pending changes are discarded and the result still counts as success.
        _pendingChanges = SetupChanges.None;
        return Result<ApiError>.Success();
    }

    private async Task<Result<ApiError>> ApplySetupChangesAsync(
        SetupChanges changes, string? savedNodeTrail, CancellationToken token)
    {
        // The steps run in bit order from the highest bit down. Each step writes properties, and
        // their invalidations are collected for the next round.
        if (changes >= SetupChanges.PokerSim)
        {
            UpdateSolver();
            UpdateFlopFilter();
        }

        if (changes >= SetupChanges.StartingStreet)
        {
            UpdateStartingStreet();
        }

        if (changes >= SetupChanges.StartingAction)
        {
            UpdateStartingAction();
            PostUpdateSelectedStartingAction();
        }

        // The action tree is loaded only while node navigation is shown, i.e. for "Custom".
        if (changes >= SetupChanges.NodeNavigation && IsShowingNodeNav)
        {
            // A saved trail comes from a loaded configuration and is replayed node by node.
            // Otherwise the tree is reset to its preflop listing.
            if (savedNodeTrail != null)
            {
                var loadResult = await SequentiallyLoadNavigationNodes(savedNodeTrail);
                if (loadResult.IsError)
                {
                    return loadResult;
                }
            }
            else
            {
                var updateNodeNavResult = await UpdateNodeNavigationWithReset(token);
                
                if (updateNodeNavResult == false)
                {
                    return new ApiError(ApiErrorKind.Unspecified, "Could not load the action tree.");
                }

                // Replay a line carried over from the previous stack.
                var carried = _carriedLine;
                if (carried != null)
                {
                    // The line is cleared before the restore so a stack pick during the awaits can
                    // arm a fresh one. That new line makes IsSupersededByNewStackPick true.
                    _carriedLine = null;
                    _restoringLine = carried;
                    try
                    {
                        await RestoreCarriedLineAsync(carried, token);
                    }
                    finally
                    {
                        _restoringLine = null;
                    }
                }
            }
        }

        // Without node navigation there is no tree to replay a line into, so an armed line is
        // dropped.
        if (!IsShowingNodeNav)
        {
            _carriedLine = null;
        }

        if (changes >= SetupChanges.HeroPosition)
        {
            UpdateHeroPosition();
        }

        if (changes >= SetupChanges.VillainPosition)
        {
            UpdateVillainPosition();
        }

        // Readiness is recomputed after every pass, even when no step ran.
        UpdateCanStartDrill();

        return Result<ApiError>.Success();
    }

    /// <summary>
    ///  Updates solver if properties for sim configuration are changed
    /// </summary>
    private void UpdateSolver()
    {
        if (SelectedPokerSim is null)
        {
            return;
        }

        // _hasNavigationSim gates every later call into the navigation source.
        _navigation.UseSim(SelectedPokerSim);
        _hasNavigationSim = true;
    }

    private void UpdateStartingStreet()
    {
        if (SelectedPokerSim is null)
        {
            return;
        }

        StartingStreetSelection.SetOptions(CreateStartingStreetOptions());
        StartingStreetSelection.SetSelection(SelectedStartingStreet);

        // Only the first postflop sim info supplies the available flops for the filter.
        var postflopSimInfo = SelectedPokerSim.PostflopSimInfos.FirstOrDefault();
        if (postflopSimInfo is not null)
        {
            var simManager = _simManagerFactory.Create();
            var availableFlops = simManager.GetAvailableFlops(postflopSimInfo);
            FlopFilterVm.SetFilters(FlopFilter, availableFlops);
        }
    }

    private void UpdateFlopFilter()
    {
        var postflopSimInfo = SelectedPokerSim?.PostflopSimInfos.FirstOrDefault();

        if (postflopSimInfo is null)
        {
            // No postflop sim leaves zero flops, which blocks a postflop drill in
            // UpdateCanStartDrill.
            FilteredFlopsCount = 0;
            return;
        }

        var simManager = _simManagerFactory.Create();
        var availableFlops = simManager.GetAvailableFlops(postflopSimInfo);
        var filtered = Poker.FlopFilter.Filter(availableFlops,
            FlopFilter.TopCard, FlopFilter.MidCard, FlopFilter.LowCard,
            FlopFilter.MaxTopMidDistance, FlopFilter.MaxMidLowDistance,
            FlopFilter.IncludeUnpaired, FlopFilter.IncludePaired,
            FlopFilter.IncludeTrips, FlopFilter.IncludeRainbow,
            FlopFilter.IncludeTwoTone, FlopFilter.IncludeMonotone);
        FilteredFlopsCount = filtered.Count;
    }

    /// <summary>
    /// Updates the starting action based on the current state of the application.
    /// </summary>
    /// <remarks>
    /// This method updates the available starting actions and their selection state based on the
    /// selected poker simulation and preflop or postflop state. If the selected starting action is null or
    /// not found in the list of available actions, a default starting action is chosen based on the current
    /// state and available options.
    /// </remarks>
    private void UpdateStartingAction()
    {
        if (SelectedPokerSim is null)
        {
            return;
        }

        var startingActionOptions = CreateStartingActionOptions();
        StartingActionSelection.SetOptions(startingActionOptions);
        StartingActionSelection.SetSelection(SelectedStartingAction);

        // Keep a pick that is still offered.
        if (SelectedStartingAction is null || !startingActionOptions.Contains(SelectedStartingAction))
        {
            // A saved pick survives only if the rebuilt options still contain it.
            SelectedStartingAction = DetermineDefaultStartingAction(startingActionOptions);
        }
    }

    /// <summary>
    /// Prefer "Any". Otherwise take the first named option, then "Custom". An empty list gives
    /// null.
    /// </summary>
    private static string? DetermineDefaultStartingAction(IReadOnlyList<string> actions) =>
        actions.Contains("Any")
            ? "Any"
            : actions.FirstOrDefault(option => option != "Custom") ?? actions.FirstOrDefault();

    /// <summary>
    /// After the starting action has been updated, updates the custom node based on whether "Custom" was selected or not.
    /// </summary>
    private void PostUpdateSelectedStartingAction()
    {
        if (SelectedPokerSim is null)
        {
            return;
        }

        // A new starting action clears matchups, the tree listings and the custom node. Setting
        // CustomNodeId raises its own invalidation for the next round.
        _possibleMatchups = [];
        
        Navigation.PostflopStartingNodeIds = [];
        Navigation.PreflopNodes = [];
        Navigation.FlopNodes = [];
        Navigation.TurnNodes = [];
        Navigation.RiverNodes = [];
        CustomNodeId = "r:0";
        // The previous action is kept so positions are re-checked only when the action really
        // changes.
        var lastStartingAction = _lastStartingAction;
        _lastStartingAction = SelectedStartingAction;
        var canSelectHeroPosition = true;
        var requiresHeroPosition = false;
        var canSelectVillainPosition = true;
        var requiresVillainPostiion = false;

        if (SelectedStartingAction == "Custom")
        {
            // ??= keeps a concrete pick and only fills an empty one with "Any".
            SelectedHeroPosition ??= HeroPositionSelection.Options.First(x => x.IsAny);
            SelectedVillainPosition ??= VillainPositionSelection.Options.First(x => x.IsAny);
            IsShowingNodeNav = true;
        }
        else if (SelectedStartingAction == "Any")
        {
            SelectedHeroPosition ??= HeroPositionSelection.Options.First(x => x.IsAny);
            SelectedVillainPosition ??= VillainPositionSelection.Options.First(x => x.IsAny);
            IsShowingNodeNav = false;
        }
        else if (SelectedStartingAction == "Folded to")
        {
            requiresHeroPosition = true;
            SelectedHeroPosition ??= HeroPositionSelection.Options.First(x => x.IsAny);
            canSelectVillainPosition = false;
            // "Folded to" needs no villain, so the villain is forced to "Any" and locked.
            SelectedVillainPosition = VillainPositionSelection.Options.First(x => x.IsAny);
            IsShowingNodeNav = false;
        }
        else
        {
            IsShowingNodeNav = false;
            if (SelectedStartingAction is "SRP" or "3BP" or "4BP" or "5BP")
            {
                requiresHeroPosition = true;
                requiresVillainPostiion = true;
                
                // Named lines need concrete seats, so "Any" picks are cleared and the "Any"
                // options blocked.
                if (SelectedHeroPosition?.IsAny == true)
                {
                    SelectedHeroPosition = null;
                }
                if (SelectedVillainPosition?.IsAny == true)
                {
                    SelectedVillainPosition = null;
                }
                
                // These lines need a concrete hero position
                var hero = HeroPositionSelection.Options.FirstOrDefault(x => x.IsAny);
                if (hero != null)
                {
                    hero.IsSelectable = false;
                }
                
                // These lines need a concrete villain position
                var villain = VillainPositionSelection.Options.FirstOrDefault(x => x.IsAny);
                if (villain != null)
                {
                    villain.IsSelectable = false;
                }
            }

            if (SelectedStartingStreet == PreflopOrPostflop.Postflop)
            {
                // Matchups come from every postflop sim on this line. The first two active players
                // face each other, and the map is filled both ways.
                foreach (var postflopSimInfo in SelectedPokerSim.PostflopSimInfos
                             .Where(si => si.CommonPostflopLine == SelectedStartingAction)
                             .ToList())
                {
                    var activePlayers =
                        NodeId.GetActivePlayersAtNode(postflopSimInfo.PreflopLine, postflopSimInfo.TableSize,
                            postflopSimInfo.StraddleType);
                    if (activePlayers.Count < 2)
                    {
                        continue;
                    }

                    var hero = activePlayers[0];
                    var villain = activePlayers[1];

                    if (!_possibleMatchups.TryAdd(hero, [villain]))
                    {
                        _possibleMatchups[hero].Add(villain);
                    }

                    if (!_possibleMatchups.TryAdd(villain, [hero]))
                    {
                        _possibleMatchups[villain].Add(hero);
                    }
                }
            }
        }

        // Skipped on the first run, where the previous action is null, so positions loaded from a
        // configuration stay.
        if (lastStartingAction != null && lastStartingAction != SelectedStartingAction)
        {
            if (SelectedStartingStreet == PreflopOrPostflop.Postflop)
            {
                if (!IsPositionPossible(SelectedHeroPosition))
                {
                    SelectedHeroPosition = null;
                }

                // The villain is dropped when its seat has no sim or no sim pairs it with the
                // hero.
                if (!IsPositionPossible(SelectedVillainPosition) || !IsMatchupPossible(SelectedHeroPosition, SelectedVillainPosition))
                {
                    SelectedVillainPosition = null;
                }
            }
        }

        // This runs after the branches, so it overrides whatever villain they picked.
        if (SelectedStartingStreet == PreflopOrPostflop.Preflop)
        {
            // Preflop drills don't pick a villain.
            canSelectVillainPosition = false;
            requiresVillainPostiion = false;
            SelectedVillainPosition = VillainPositionSelection.Options.First(x => x.IsAny);
        }

        // The flags are written once at the end, after every branch has settled them.
        CanSelectHeroPosition = canSelectHeroPosition;
        RequiresHeroPosition = requiresHeroPosition;
        CanSelectVillainPosition = canSelectVillainPosition;
        RequiresVillainPosition = requiresVillainPostiion;
    }

    private async Task<bool> UpdateNodeNavigationWithReset(CancellationToken token)
    {
        // False without a sim that has been handed to the navigation source.
        if (SelectedPokerSim is null || !_hasNavigationSim)
        {
            return false;
        }

        var result = await _navigation.LoadPreflopNodesAsync(token);

        if (result.IsError)
        {
            await _interactionService.AlertAsync("Loading Error", result.Error.Details);
            return false;
        }
        
        // Postflop drills mark every postflop sim's preflop line as a point where a board can
        // start.
        Navigation.PostflopStartingNodeIds = SelectedStartingStreet == PreflopOrPostflop.Postflop 
            ? [.. SelectedPokerSim.PostflopSimInfos.Select(p => p.PreflopLine)] 
            : [];
        
        // A fresh preflop listing drops all postflop listings of the previous line.
        Navigation.PreflopNodes = [.. result.Value];
        Navigation.FlopNodes = [];
        Navigation.TurnNodes = [];
        Navigation.RiverNodes = [];

        return true;
    }

    private void UpdateHeroPosition()
    {
        // No hero pick is treated as "Any" when restricting villain options.
        var heroPosition = SelectedHeroPosition ?? HeroPositionSelection.Options.FirstOrDefault(x => x.IsAny);
        if (heroPosition is null)
        {
            return;
        }

        try
        {
            // Hero and villain can't share a seat. The hero wins here and the villain goes back to
            // "Any".
            if (heroPosition.HasValue && SelectedVillainPosition?.HasValue == true && heroPosition.Value == SelectedVillainPosition.Value)
            {
                SelectedVillainPosition = VillainPositionSelection.Options.First(x => x.IsAny);
            }
            
            SetPlayerPositions(VillainPositionSelection.Options, heroPosition, isPlayerHero: false);
        }
        catch (Exception ex)
        {
            // Logged and rethrown, so the failure still ends the pass.
            Log.Debug(ex, "Failed to update hero expression");
            throw;
        }
    }

    private void UpdateVillainPosition()
    {
        var villainPosition = SelectedVillainPosition ?? VillainPositionSelection.Options.FirstOrDefault(x => x.IsAny);
        if (villainPosition is null)
        {
            return;
        }

        // The villain wins this clash. The hero is cleared when a seat is required, otherwise set
        // to "Any".
        if (SelectedHeroPosition?.HasValue == true && villainPosition.HasValue && SelectedHeroPosition.Value == villainPosition.Value)
        {
            if (RequiresHeroPosition)
            {
                SelectedHeroPosition = null;
            }
            else
            {
                SelectedHeroPosition = HeroPositionSelection.Options.First(x => x.IsAny);
            }
        }

        // Only auto-select villain position if there's exactly one match
        var isVillainLocked = VillainPositionSelection.Options
            .Where(x => x.HasValue && x.IsSelectable)
            .ToList();

        if (isVillainLocked.Count == 1 && CanSelectVillainPosition)
        {
            SelectedVillainPosition = isVillainLocked.First();
        }
        
        // The villain pick restricts the hero options.
        SetPlayerPositions(HeroPositionSelection.Options, villainPosition, isPlayerHero: true);
    }

    private bool IsPositionPossible(SelectionOption<AbsolutePosition>? option)
    {
        // All options are available when no options are filled
        if (option is null || !option.HasValue || _possibleMatchups.Count == 0)
        {
            // An empty matchup map means no postflop restriction applies.
            return true;
        }

        return _possibleMatchups.ContainsKey(option.Value);
    }

    private bool IsMatchupPossible(SelectionOption<AbsolutePosition>? hero, SelectionOption<AbsolutePosition>? villain)
    {
        // All options are available when no matchup can be checked
        if (hero is null || !hero.HasValue || villain is null || !villain.HasValue || _possibleMatchups.Count == 0)
        {
            return true;
        }

        return _possibleMatchups.TryGetValue(hero.Value, out var matchups) && matchups.Contains(villain.Value);
    }

    private void OnFlopFilterUpdated(FlopFilterOptions config)
    {
        // Setting FlopFilter runs OnFlopFilterChanged, which recounts the filtered flops.
        FlopFilter = config;
    }

    /// <summary>
    /// Restores the flop filter after configuration is loaded
    /// </summary>
    public void RestoreFlopFilter(FlopFilterOptions filter)
    {
        // The filter view model is refreshed only when the sim has postflop data.
        FlopFilter = filter;

        // Also update the filter view model with current available flops
        var postflopSimInfo = SelectedPokerSim?.PostflopSimInfos.FirstOrDefault();
        if (postflopSimInfo is null)
        {
            return;
        }

        var simManager = _simManagerFactory.Create();
        var availableFlops = simManager.GetAvailableFlops(postflopSimInfo);
        FlopFilterVm.SetFilters(filter, availableFlops);
    }

    private void InvalidateDrillState(SetupChanges changes)
    {
        // Bits are OR'd, so a change is never lost between passes.
        _pendingChanges |= changes;
        
        // While a change is being applied or its config is being loaded, leave what's
        // pending in place so the running pass continues the cascade.
        if (_isUpdatingSetup || IsLoadingConfig)
        {
            return;
        }

        // Every invalidation travels the subject so a burst of pending changes leaves as one
        // pass instead of one per source.
        _drillSetupChanges?.OnNext(Unit.Default);
    }

    private ObservableCollection<PreflopOrPostflop> CreateStartingStreetOptions()
    {
        // No preflop sim info offers only Postflop. No postflop infos offers only Preflop.
        // Otherwise both are offered.
        return SelectedPokerSim?.PreflopSimInfo is null ? [PreflopOrPostflop.Postflop] :
            SelectedPokerSim.PostflopSimInfos.Count == 0 ? [PreflopOrPostflop.Preflop] :
            [PreflopOrPostflop.Preflop, PreflopOrPostflop.Postflop];
    }

    private ObservableCollection<string> CreateStartingActionOptions()
    {
        List<string> actions;

        if (SelectedStartingStreet != PreflopOrPostflop.Postflop)
        {
            // Heads-up tables (TableSize 2) get no "Folded to" option.
            return _simLibrary.TableSize == 2 ? ["Any", "Custom"] : ["Any", "Custom", "Folded to"];
        }

        // Postflop always offers "Custom", followed by the sim's distinct named lines in
        // CommonPostflopLineType order.
        actions = ["Custom"];

        if (SelectedPokerSim is not null)
        {
            var actionsFromSim = SelectedPokerSim.PostflopSimInfos
                .Where(si => !string.IsNullOrWhiteSpace(si.CommonPostflopLine))
                .Select(si => si.CommonPostflopLine!)
                .Distinct()
                .OrderBy(l => CommonPostflopLineType.Order[l]);

            actions.AddRange(actionsFromSim);
        }

        return [.. actions];
    }

    private void OnSimDownloadStatusChanged(bool isDownloading)
    {
        IsLoadingSim = isDownloading;
    }

    private void SetPlayerPositions(ObservableCollection<SelectionOption<AbsolutePosition>> playerPositions, SelectionOption<AbsolutePosition> opponentPosition, bool isPlayerHero)
    {
        // Early return for uninitialized starting action
        if (SelectedStartingAction is null)
        {
            return;
        }

        var allPositions = PokerHelper.GetAbsolutePositions(_simLibrary.TableSize, _simLibrary.StraddleType);

        // Seats no longer active at the custom node are barred. At "r:0" this is every seat the
        // node id reports as active.
        var currentNodeIdPositions = NodeId.GetActivePlayersAtNode(CustomNodeId, _simLibrary.TableSize, _simLibrary.StraddleType);

        // Players no longer active at the current node cannot be selected
        var disallowedPositions = new HashSet<AbsolutePosition>(allPositions.Except(currentNodeIdPositions));

        // For "Folded to", the seats up to the opponent have folded and can't be the hero
        if (SelectedStartingAction.StartsWith("Fold") && isPlayerHero)
        {
            if (opponentPosition.HasValue)
            {
                // Seats up to and including the opponent's are barred for the hero. For example,
                // an opponent at index 2 bars indices 0, 1 and 2.
                var deadPositions = allPositions
                    .Where((_, i) => i <= allPositions.IndexOf(opponentPosition.Value))
                    .ToList();
                disallowedPositions.UnionWith(deadPositions);
            }

            // The last position is never folded to
            disallowedPositions.Add(allPositions.Last());
        }

        var anyPosition = playerPositions.FirstOrDefault(x => x.Kind == SelectionOptionKind.Any);

        if (anyPosition is not null)
        {
            // "Any" is selectable exactly when the seat is not required.
            anyPosition.IsSelectable = isPlayerHero ? !RequiresHeroPosition : !RequiresVillainPosition;
        }

        if (isPlayerHero)
        {
            // Picks that have just become invalid are cleared.
            if ((SelectedHeroPosition?.Kind == SelectionOptionKind.Any && SelectedHeroPosition.IsSelectable is false)
                || (SelectedHeroPosition?.HasValue == true && disallowedPositions.Contains(SelectedHeroPosition.Value)))
            {
                SelectedHeroPosition = null;
            }
        }
        else
        {
            if ((SelectedVillainPosition?.Kind == SelectionOptionKind.Any && SelectedVillainPosition.IsSelectable is false)
                || !CanSelectVillainPosition
                || (SelectedVillainPosition?.HasValue == true && disallowedPositions.Contains(SelectedVillainPosition.Value)))
            {
                SelectedVillainPosition = null;
            }
        }

        for (var index = 0; index < allPositions.Count; index++)
        {
            var pos = allPositions[index];
            // First can't miss, because the options were built from this same position list.
            var position = playerPositions.First(x => x.HasValue && x.Value == pos);

            var matchUpPossible = opponentPosition.IsAny
                || _possibleMatchups.Count == 0
                || (_possibleMatchups.ContainsKey(pos) && opponentPosition.HasValue && _possibleMatchups[pos].Contains(opponentPosition.Value));

            // && binds tighter than ||. A concrete seat is selectable when it is active, differs
            // from a concrete opponent, is not barred and has a possible matchup.
            position.IsSelectable =
                position.IsAny
                || (currentNodeIdPositions.Contains(pos)
                    && (opponentPosition.Kind == SelectionOptionKind.Any || (opponentPosition.HasValue && pos != opponentPosition.Value))
                    && !disallowedPositions.Contains(pos))
                && matchUpPossible;
        }
    }

    /// <summary>
    /// The checks run in a fixed order and the first failure sets the reason shown. A pass is the
    /// only way CanStartDrill becomes true.
    /// </summary>
    public bool UpdateCanStartDrill()
    {
        bool Fail(string reason)
        {
            DrillStartDenialReason = reason;
            CanStartDrill = false;
            return false;
        }

        // Check required fields
        if (SelectedPokerSim is null)
        {
            return Fail("Stack Size is required");
        }
        if (SelectedStartingStreet == null)
        {
            return Fail("Starting Street is required");
        }
        if (string.IsNullOrWhiteSpace(SelectedStartingAction))
        {
            return Fail("Starting Action is required");
        }
        if (SelectedHands.Count == 0)
        {
            return Fail("Zero available Preflop Hands");
        }
        if (SelectedHeroPosition?.HasValue != true && RequiresHeroPosition)
        {
            return Fail("Hero Position is required");
        }
        if (SelectedVillainPosition?.HasValue != true && RequiresVillainPosition)
        {
            return Fail("Villain Position is required");
        }

        // Check starting node, based on what type of configuration is created
        var startingNodeId = GetStartingNodeId();
        if (startingNodeId.IsError)
        {
            return Fail(startingNodeId.Error.Details);
        }

        // The starting node must leave at least two players in the hand.
        var activePlayers = NodeId.GetActivePlayersAtNode(startingNodeId.Value, _simLibrary.TableSize, _simLibrary.StraddleType);
        if (activePlayers.Count < 2)
        {
            return Fail("At least two active players are required");
        }

        var isPostflop = SelectedStartingStreet == PreflopOrPostflop.Postflop;
        if (isPostflop && FilteredFlopsCount == 0)
        {
            return Fail("Zero available Filtered Flops");
        }
        if (isPostflop && SelectedStartingAction == "Custom")
        {
            // Postflop Custom drills need a node on the flop or later, not a preflop one.
            var street = NodeId.GetStreet(CustomNodeId.AsSpan());
            if (street <= Street.Preflop)
            {
                return Fail("Postflop node in Custom Action is required");
            }
        }

        // Validation successful!
        CanStartDrill = true;
        DrillStartDenialReason = null;

        return true;
    }

    public void Dispose()
    {
        _subscriptions?.Dispose();
        FlopFilterVm.FlopFilterUpdated -= OnFlopFilterUpdated;
        if (_hookedSelectedHands is not null)
        {
            _hookedSelectedHands.CollectionChanged -= OnSelectedHandsCollectionChanged;
            _hookedSelectedHands = null;
        }
        _navigation.SimDownloadStatusChanged -= OnSimDownloadStatusChanged;
        // The navigation source is disposed together with this state.
        _navigation.Dispose();
    }

    // ----- MVVM Models -----
    [ObservableProperty]
    public partial List<PokerSim> PokerSims { get; set; } = [];

    [ObservableProperty]
    public partial PokerSim? SelectedPokerSim { get; set; }

    [ObservableProperty] 
    public partial FlopFilterOptions FlopFilter { get; set; } = new();

    [ObservableProperty]
    public partial FlopFilterViewModel FlopFilterVm { get; set; }

    [ObservableProperty]
    public partial int FilteredFlopsCount { get; set; }

    /// <summary>
    /// Whether the flop filter applies, i.e. the drill starts postflop
    /// </summary>
    public bool HasFlopFilter => SelectedStartingStreet == PreflopOrPostflop.Postflop;

    /// <summary>
    /// Whether the drill starts preflop
    /// </summary>
    public bool IsPreflopOnly => SelectedStartingStreet == PreflopOrPostflop.Preflop;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasFlopFilter)), NotifyPropertyChangedFor(nameof(IsPreflopOnly))]
    public partial PreflopOrPostflop? SelectedStartingStreet { get; set; } = PreflopOrPostflop.Preflop;

    public SelectionGroup<PreflopOrPostflop> StartingStreetSelection { get; } = new();

    /// <summary>
    /// The starting action combo selections
    /// </summary>
    [ObservableProperty]
    // May be "Any" (root), "Custom" (specify pattern node), "Folded to" (specify hero position), or specific action
    public partial string? SelectedStartingAction { get; set; } = "Any";

    public SelectionGroup<string> StartingActionSelection { get; } = new();

    /// <summary>
    /// Whether to show node navigation
    /// </summary>
    [ObservableProperty]
    public partial bool IsShowingNodeNav { get; set; }

    /// <summary>
    /// The selected node action chain, e.g. "r:0:b1212:r3:c:b1515:c"
    /// </summary>
    [ObservableProperty]
    public partial string CustomNodeId { get; set; } = "r:0";

    /// <summary>
    /// The node navigation model of the custom action tree
    /// </summary>
    public NodeNavigationModel Navigation { get; }

    /// <summary>
    /// The selected hero position. Null can also be used.
    /// </summary>
    [ObservableProperty]
    public partial SelectionOption<AbsolutePosition>? SelectedHeroPosition { get; set; }

    public SelectionGroup<AbsolutePosition> HeroPositionSelection { get; } = new();

    /// <summary>
    /// The selected villain position (or opponent). Null can also be used.
    /// </summary>
    [ObservableProperty]
    public partial SelectionOption<AbsolutePosition>? SelectedVillainPosition { get; set; }

    public SelectionGroup<AbsolutePosition> VillainPositionSelection { get; } = new();

    /// <summary>
    /// The drill endpoint combo-box selections
    /// </summary>
    [ObservableProperty]
    public partial DrillEndPoint SelectedDrillEndpoint { get; set; } = DrillEndPoint.StreetEnd;

    public SelectionGroup<DrillEndPoint> DrillEndpointSelection { get; } = new();

    /// <summary>
    /// Whether to select hero position combobox
    /// </summary>
    [ObservableProperty]
    public partial bool CanSelectHeroPosition { get; set; }

    /// <summary>
    /// Whether to select opponent position combobox
    /// </summary>
    [ObservableProperty]
    public partial bool CanSelectVillainPosition { get; set; }

    /// <summary>
    /// Whether the selected starting action requires the hero position
    /// </summary>
    [ObservableProperty]
    public partial bool RequiresHeroPosition { get; set; }

    /// <summary>
    /// Whether the selected starting action requires the opponent position
    /// </summary>
    [ObservableProperty]
    public partial bool RequiresVillainPosition { get; set; }

    /// <summary>
    /// The opponent's preflop behavior
    /// </summary>
    [ObservableProperty]
    public partial OpponentPreflopBehavior SelectedOpponentPreflopBehavior { get; set; } = OpponentPreflopBehavior.ReducedFolding;

    public SelectionGroup<OpponentPreflopBehavior> OpponentPreflopBehaviorSelection { get; } = new();

    [ObservableProperty]
    public partial bool EnsureFirstHeroAction { get; set; } = true;

    [ObservableProperty]
    public partial bool IsLoadingSim { get; set; }

    [ObservableProperty]
    public partial bool IsLoadingConfig { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<string> SelectedHands { get; set; } = [.. PokerHelper.ComboGroupOrder];

    /// <summary>
    /// Seat → seats it has a postflop sim against on the chosen line. Empty means unrestricted.
    /// </summary>
    private Dictionary<AbsolutePosition, HashSet<AbsolutePosition>> _possibleMatchups = [];

    public SelectionGroup<PokerSim> StackOptions { get; } = new();
    
    [ObservableProperty]
    public partial bool CanStartDrill { get; set; }

    /// <summary>
    /// The first failed readiness reason, in the same order <see cref="UpdateCanStartDrill"/> evaluates
    /// them; null when the setup is ready.
    /// </summary>
    [ObservableProperty]
    public partial string? DrillStartDenialReason { get; set; }
}
