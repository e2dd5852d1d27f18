using System.Collections.Concurrent;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.SimBrowser.Solving;

/// <summary>
/// The flop-solve-backed <see cref="ISimBrowserSolver"/>: answers for the nodes at and below the solve's root from
/// the API, while everything above the root stays the library solver's job. The API's node ids are mapped onto the
/// client's, and its seats onto the out-of-position and in-position players of the solve's setup.
/// </summary>
public sealed class FlopSolveSimBrowserSolver : ISimBrowserSolver
{
    // What's asked for the acting seat while its node is live, and otherwise; what's asked for any other seat.
    private const string LiveActingInclude = "strategy";
    private const string StoredActingInclude = "strategy,ev";
    private const string OtherPlayerInclude = "ev";
    private const string EquityInclude = "equity";

    // The cards shown for a seat in the hand when no cards were given for it.
    private static readonly List<string> PlaceholderCards = ["As", "Kd"];

    /// <summary>What's served while a live node's reading is still waiting: no weights, no strategy.</summary>
    private static readonly SolverNodeData NoReading = new() { DataStatus = "live" };

    /// <summary>An EV-less action's per-combo readout — every combo and group reading <see langword="NaN"/>.</summary>
    private static readonly Dictionary<string, float> NoComboEvs = PokerHelper.HandOrder.ToDictionary(combo => combo, _ => float.NaN);
    private static readonly Dictionary<string, float> NoComboGroupEvs = PokerHelper.ComboGroupOrder.ToDictionary(group => group, _ => float.NaN);

    private readonly ISimBrowserSolver _librarySolver;
    private readonly ISolveNodeService _service;
    private readonly IReadOnlyList<AbsolutePosition> _positions;
    private readonly AbsolutePosition _oop;
    private readonly AbsolutePosition _ip;
    private readonly Lock _readingsGate = new();
    private readonly string _rootNodeId;                       // the line's root, in client ids
    private readonly string _apiRootNodeId;                    // the root, in the API's ids
    private readonly ConcurrentDictionary<string, SolverNodeResponse> _nodes = new();
    private readonly ConcurrentDictionary<string, SolverNodeData> _data = new();
    private readonly ConcurrentDictionary<string, ActionOptionView> _actionsByChild = new();

    private Guid _servingSolveId;                              // the serving attempt each saved reading is of
    private Spot? _spot;                                       // the line's seats, resolved once

    public FlopSolveSimBrowserSolver(
        ISimBrowserSolver librarySolver,
        CustomSolve solve,
        ISolveNodeService service,
        IReadOnlyList<AbsolutePosition> positions)
    {
        _librarySolver = librarySolver;
        _service = service;
        _positions = positions;
        Solve = solve;
        _rootNodeId = solve.BaseNodeId;
        _apiRootNodeId = solve.ApiRootNodeId
            ?? throw new ArgumentException("The solve has no tree on the API.", nameof(solve));
        // First throws when the setup has no out-of-position player, and Enum.Parse throws when
        // the position string names no AbsolutePosition.
        _oop = Enum.Parse<AbsolutePosition>(solve.Setup.Players.First(player => player.IsOutOfPosition).Position);
        _ip = Enum.Parse<AbsolutePosition>(solve.Setup.Players.First(player => !player.IsOutOfPosition).Position);
        // The serving attempt is taken at construction, so the first cache check only clears
        // readings if the service has swapped solves since.
        _servingSolveId = service.GetServingSolveId(solve.SolveId);
    }

    public CustomSolve Solve { get; }

    #region The consoles' per-node gate
    public bool IsSolveNode(string nodeId) => CustomSolve.IsAtOrBelow(nodeId, _rootNodeId);

    /// <summary>Whether the node's last read is live.</summary>
    public bool IsLive(string nodeId) => KnownNode(nodeId) is { DataStatus: "live" };

    /// <summary>The console's reading from the spot's last serving snapshot.</summary>
    public LiveNodeView? GetLiveReading(string nodeId) => KnownNode(nodeId)?.Live;

    /// <summary>
    /// How long the console waits between polls — the API's next-refresh hint; <see langword="null"/> when there's none.
    /// </summary>
    public TimeSpan? GetLiveRefreshDelay(string nodeId) => KnownNode(nodeId)?.PollAfterMs is { } wait
        ? TimeSpan.FromMilliseconds(wait)
        : null;
    #endregion

    #region The library's concerns
    public event Action<bool>? SimDownloadStatusChanged
    {
        // Handlers are attached straight to the library solver, so this wrapper holds no
        // subscriber list of its own.
        add => _librarySolver.SimDownloadStatusChanged += value;
        remove => _librarySolver.SimDownloadStatusChanged -= value;
    }
    public event Action<bool>? RecalculationStatusChanged
    {
        add => _librarySolver.RecalculationStatusChanged += value;
        remove => _librarySolver.RecalculationStatusChanged -= value;
    }
    public Progress<float> RecalcProgress => _librarySolver.RecalcProgress;
    public bool ForceRecalcOneTime
    {
        get => _librarySolver.ForceRecalcOneTime;
        set => _librarySolver.ForceRecalcOneTime = value;
    }

    public void SetOptions(BelrirelSolverOptions options) => _librarySolver.SetOptions(options);
    public StraddleType GetStraddleType() => _librarySolver.GetStraddleType();

    public (AbsolutePosition ip, AbsolutePosition oop)? GetIpOopPositions(string nodeId) =>
        IsSolveNode(nodeId) ? (_ip, _oop) : _librarySolver.GetIpOopPositions(nodeId);

    /// <summary>The BB size of any node read so far; the library solver's otherwise.</summary>
    public float? GetBbInChips() =>
        _nodes.Values.FirstOrDefault() is { } node ? node.Node.BbInChips : _librarySolver.GetBbInChips();

    public bool HasValidUpiSolver() => _librarySolver.HasValidUpiSolver();

    public async Task<List<string>> GetAllNodeIds(string nodeId, CancellationToken token = default) =>
        IsSolveNode(nodeId)
            ? (await GetAllPostflopNodes(nodeId, token)).Select(node => node.Id).ToList()
            : await _librarySolver.GetAllNodeIds(nodeId, token);

    public async Task<List<Node>> GetAllPostflopNodes(string nodeId, CancellationToken token = default)
    {
        if (!IsSolveNode(nodeId))
            return await _librarySolver.GetAllPostflopNodes(nodeId, token);

        var node = await GetNode(nodeId, token);
        var children = await GetNodeChildren(nodeId, token);
        return [node, ..children];
    }
    #endregion

    #region The tree
    public async Task<Node> GetNode(string nodeId, CancellationToken token = default)
    {
        if (!IsSolveNode(nodeId))
            return await _librarySolver.GetNode(nodeId, token);

        var requestedNodeId = nodeId;
        var view = await ReadSpotNode(nodeId, token);
        return ToNode(requestedNodeId, view);
    }

    public async Task<List<Node>> GetNodeChildren(string nodeId, CancellationToken token = default)
    {
        if (!IsSolveNode(nodeId))
            return await _librarySolver.GetNodeChildren(nodeId, token);

        var view = await KnownSpotNode(nodeId, token);
        return (view.Actions ?? []).Select(action => ToChildNode(nodeId, view, action)).ToList();
    }
    #endregion

    #region Reading a node's recorded data
    /// <summary>One player's range at a node, by combo group.</summary>
    public async Task<Dictionary<string, float>> GetPlayerComboGroupRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default)
    {
        if (!IsSolveNode(nodeId))
            return await _librarySolver.GetPlayerComboGroupRangeAtNode(playerPosition, nodeId, token);

        var data = await ReadOwnData(playerPosition, nodeId, token);
        return MapRange(data).Groups;
    }

    public async Task<Dictionary<string, float>> GetPlayerRangeAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default)
    {
        if (!IsSolveNode(nodeId))
            return await _librarySolver.GetPlayerRangeAtNode(playerPosition, nodeId, token);

        var data = await ReadOwnData(playerPosition, nodeId, token);
        return MapRange(data).Combos;
    }

    public async Task<List<PlayerActionOption>> GetPlayerStrategy(string nodeId, bool isIncludingChipsOut = true, CancellationToken token = default)
    {
        if (!IsSolveNode(nodeId))
            return await _librarySolver.GetPlayerStrategy(nodeId, isIncludingChipsOut, token);

        var view = await ReadSpotNode(nodeId, token);
        if (view.Node.ActingPosition is null)
            return [];

        var data = await ReadActingData(nodeId, view, token);
        return ToStrategy(view, data);
    }

    public async Task<GameState> GetGameState(Node node, Dictionary<AbsolutePosition, List<string>> playersCards, CancellationToken token = default)
    {
        if (!IsSolveNode(node.Id))
            return await _librarySolver.GetGameState(node, playersCards, token);

        var view = await KnownSpotNode(node.Id, token);

        // Seats are read in parallel. WhenAll keeps the order of _positions, so the Zip below
        // pairs each position with its own read.
        var seatData = await Task.WhenAll(_positions.Select(position => ReadSeatData(node, view, position, token)));

        var playerEvData = new List<GamePlayer>();
        foreach (var (position, data) in _positions.Zip(seatData))
        {
            var combos = new Dictionary<string, float>();
            var groups = new Dictionary<string, float>();
            var strategy = new List<PlayerActionOption>();
            var isActing = node.ActingPlayerPosition == position;
            var seatInHand = data is not null;

            if (data is not null)
            {
                (combos, groups) = MapRange(data);
                if (isActing)
                    strategy = ToStrategy(view, data);
            }

            playerEvData.Add(new GamePlayer(
                name: position.ToString(),
                position: position,
                comboRange: combos,
                comboGroupRange: groups,
                strategy: strategy,
                chipsInStack: node.PlayerStacks.GetValueOrDefault(position),
                chipsOut: node.PlayersChipsOut.GetValueOrDefault(position),
                isDealer: position == AbsolutePosition.BB ||
                    (!_positions.Contains(AbsolutePosition.BB) && position == AbsolutePosition.SB),
                isActingPlayer: isActing,
                cards: seatInHand ? playersCards.GetValueOrDefault(position) ?? PlaceholderCards : []));
        }

        var lastAction = view.Navigation?.LastAction;
        return new GameState(
            nodeId: node.Id,
            players: playerEvData,
            board: node.Board,
            mainPot: node.MainPot,
            totalPot: node.TotalPot,
            actingPlayerPos: node.ActingPlayerPosition,
            nodeType: node.Type,
            lastActingPlayer: lastAction is null ? null : ToClientSeat(lastAction.Position),
            lastAction: lastAction is null ? null! : node.PlayerAction ?? ToPlayerAction(lastAction, view.Node.BbInChips),
            bbInChips: view.Node.BbInChips);
    }
    #endregion

    #region EVs and equities
    /// <summary>
    /// A seat's EV at a node, from the node's EV summary; <see langword="null"/> when the summary has none for it.
    /// </summary>
    public async Task<float?> GetPlayerEv(string nodeId, AbsolutePosition position, CancellationToken token)
    {
        if (!IsSolveNode(nodeId))
            return await _librarySolver.GetPlayerEv(nodeId, position, token);

        var view = await KnownSpotNode(nodeId, token);
        var seat = ToApiSeat(position);
        var summarized = view.EvSummary?.Players.FirstOrDefault(player => player.Position == seat);
        // EV comes back in big blinds and is scaled to chips; e.g. 2.5 bb at 20 chips per BB gives
        // 50.
        return summarized is { } ev ? ev.EvBb * view.Node.BbInChips : null;
    }

    public async Task<Dictionary<string, float>> GetPlayerEquityAtNode(AbsolutePosition playerPosition, string nodeId, CancellationToken token = default)
    {
        if (!IsSolveNode(nodeId))
            return await _librarySolver.GetPlayerEquityAtNode(playerPosition, nodeId, token);

        // The result is discarded; the read only makes sure the node is solved and the seats are
        // resolved before ToApiSeat runs.
        await ReadSpotNode(nodeId, token);
        var data = await ReadData(nodeId, ToApiSeat(playerPosition), EquityInclude, token);
        return data.Equities is { Count: > 0 } equities
            ? PokerHelper.MapComboFloatsToComboNames([.. equities])
            : [];
    }

    public async Task<Dictionary<string, float>> GetPlayerEvPerCombo(string nodeId, AbsolutePosition position, CancellationToken token = default)
    {
        if (!IsSolveNode(nodeId))
            return await _librarySolver.GetPlayerEvPerCombo(nodeId, position, token);

        var view = await ReadSpotNode(nodeId, token);
        var data = await ReadData(nodeId, ToApiSeat(position), OtherPlayerInclude, token);

        // Per-combo EVs are scaled from big blinds to chips before mapping; no EVs gives an empty
        // map rather than NaNs.
        return data.PlayerEvsBb is { Count: > 0 } evs
            ? PokerHelper.MapComboFloatsToComboNames([.. evs.Select(ev => ev * view.Node.BbInChips)])
            : [];
    }
    #endregion

    public async Task<(GameState GameState, PlayLineFromNodeResult Status)?> GetNodeAsync(string nodeId, CancellationToken token = default) =>
        IsSolveNode(nodeId)
            ? (await GetGameState(await GetNode(nodeId, token), [], token), PlayLineFromNodeResult.Found)
            : await _librarySolver.GetNodeAsync(nodeId, token);

    /// <summary>The API serves a solve's nodes on read, so they are always ready.</summary>
    public IsReadyCheck IsNodeReady(string nodeId) =>
        IsSolveNode(nodeId) ? IsReadyCheck.Ready : _librarySolver.IsNodeReady(nodeId);

    public Task<CalculationState> IsNodeCalculatedInMemoryAsync(string nodeId, out bool isRecalculating)
    {
        isRecalculating = false;
        return IsSolveNode(nodeId)
            ? Task.FromResult(CalculationState.Calculated)
            : _librarySolver.IsNodeCalculatedInMemoryAsync(nodeId, out isRecalculating);
    }

    /// <summary>A solve's nodes come from the API.</summary>
    public bool IsOfflineReady(string nodeId) => !IsSolveNode(nodeId) && _librarySolver.IsOfflineReady(nodeId);

    public Task<bool> EnsureNodeCachedAsync(string parentPackPath, string infosetDir) =>
        _librarySolver.EnsureNodeCachedAsync(parentPackPath, infosetDir);

    public GameState? GetPausedOnDemandState(string nodeId) => _librarySolver.GetPausedOnDemandState(nodeId);

    public void Dispose() { }

    #region Translations
    /// <summary>
    /// Maps a client id under the line's root onto the API tree by swapping the root prefix; e.g.
    /// root "r/a", API root "x", node "r/a/b" gives "x/b". The slice assumes the id starts with the
    /// root, which IsSolveNode checks before any caller gets here.
    /// </summary>
    private string ToApiNodeId(string nodeId) => _apiRootNodeId + nodeId[_rootNodeId.Length..];

    /// <summary>
    /// The inverse of ToApiNodeId: the API root prefix is swapped back for the client root, so the
    /// id must begin with the API root.
    /// </summary>
    private string ToClientNodeId(string apiNodeId) => _rootNodeId + apiNodeId[_apiRootNodeId.Length..];

    /// <summary>The API seat a client-named position is — or <see langword="null"/> when unseated at the spots.</summary>
    private string? ToApiSeat(AbsolutePosition position) => position == _oop ? _spot?.ApiOopSeat
        : position == _ip ? _spot?.ApiIpSeat
        : null;

    /// <summary>The client name an API seat goes by — <see langword="null"/> before the spot's seats resolve.</summary>
    private AbsolutePosition? ToClientSeat(string apiSeat) => apiSeat == _spot?.ApiOopSeat ? _oop
        : apiSeat == _spot?.ApiIpSeat ? _ip
        : null;

    /// <summary>The client name a position in a node's table goes by.</summary>
    private AbsolutePosition? ToTableSeat(string apiSeat) => ToClientSeat(apiSeat)
        // Any other seat keeps its own name when it's one of the table's positions.
        ?? (Enum.TryParse<AbsolutePosition>(apiSeat, out var named) && _positions.Contains(named) ? named : null);

    /// <summary>The API name of the seat to act at a node.</summary>
    private static string ActingApiSeat(SolverNodeResponse view) => view.Node.ActingPosition;

    /// <summary>What's asked for the acting seat: its strategy while the node is live, with its EVs otherwise.</summary>
    private static string ActingInclude(SolverNodeResponse view) =>
        view.DataStatus == "live" ? LiveActingInclude : StoredActingInclude;

    /// <summary>One read's store key — a node caches each section once.</summary>
    private static string DataKey(string nodeId, string seat, string include) => $"{nodeId}|{seat}|{include}";
    #endregion

    #region Reading
    /// <summary>Whether a seat (named the client's way) is in the hand at a spot.</summary>
    private bool IsInHand(SolverNodeResponse view, AbsolutePosition position)
    {
        var seat = ToApiSeat(position);
        // A seat is in the hand only when it maps to the spot's OOP or IP and the table lists it
        // as not folded; a missing table counts as out.
        return seat is not null && view.Table?.Seats.FirstOrDefault(tableSeat => tableSeat.Position == seat) is { HasFolded: false };
    }

    /// <summary>A node's own read; solves what comes back unsolved and asks once more.</summary>
    private async Task<SolverNodeResponse> ReadNode(string nodeId, CancellationToken token)
    {
        // A stored read is as good as it gets.
        if (KnownNode(nodeId) is { DataStatus: "stored" } stored)
            return stored;

        var view = await FetchNode(nodeId, token);
        if (!NeedsSolving(view))
            return view;

        // At most two solves are made. A solve that returns a payload ends the loop, and only a
        // null payload leads to a refetch and possibly a second solve.
        var solved = await SolveNode(nodeId, token);
        // The solve's payload is the node's own read; without one, the node is fetched again.
        view = solved is not null ? Remember(nodeId, solved) : await FetchNode(nodeId, token);
        // Still unsolved after a fetch: one more solve, at most two in all.
        if (solved is null && NeedsSolving(view))
        {
            solved = await SolveNode(nodeId, token);
            view = solved is not null ? Remember(nodeId, solved) : await FetchNode(nodeId, token);
        }

        // Still unsolved after both tries: the caller gets a recalculation failure rather than an
        // empty node.
        if (NeedsSolving(view))
            throw RecalcFailure(nodeId);

        return view;
    }

    /// <summary>Has the node no tree beneath it yet — and so no strategy, composition or stacks worth reading.</summary>
    private static bool NeedsSolving(SolverNodeResponse view) =>
        SolverNodeDataStatuses.IsUnsolved(view.DataStatus) && view.Node.Kind != "split";

    private async Task<SolverNodeResponse> FetchNode(string nodeId, CancellationToken token)
    {
        var result = await _service.GetNodeAsync(Solve.SolveId, ToApiNodeId(nodeId), token);
        return Remember(nodeId, Unwrap(result, nodeId, SolverLoadOperation.PostflopSim));
    }

    /// <summary>Remembers a read as of the spot's serving snapshot, keyed by the client's ids.</summary>
    private SolverNodeResponse Remember(string nodeId, SolverNodeResponse view)
    {
        // Only a decision node has a seat to act.
        if (view.Node.Kind != "decision")
            view = view with { Node = view.Node with { ActingPosition = null } };

        ForgetReadingsOfAReplacedSolve();
        _nodes[nodeId] = view;
        // Each action is indexed by the child it leads to, so ToNode can give a child node the
        // action that reached it.
        foreach (var action in view.Actions ?? [])
            _actionsByChild[ToClientNodeId(action.NodeId)] = action;
        return view;
    }

    private async Task<SolverNodeResponse?> SolveNode(string nodeId, CancellationToken token)
    {
        var submitted = await SubmitRecalc(nodeId, token);
        // The service may ask for another node to be solved first. That is done recursively, and
        // its own result is dropped. The second submission's prerequisite isn't followed, so only
        // its Job decides the outcome.
        if (submitted.PrerequisiteNodeId is { } prerequisite)
        {
            // The prerequisite node is solved first, then this one is submitted again.
            await SolveNode(ToClientNodeId(prerequisite), token);
            submitted = await SubmitRecalc(nodeId, token);
        }

        // A missing job throws at once. A null answer from the wait comes back as null, and
        // ReadNode refetches the node.
        return (await _service.AwaitRecalcAsync(
            Solve.SolveId,
            submitted.Job ?? throw RecalcFailure(nodeId),
            error => LoadFailure(nodeId, error, RecalcOperation(nodeId)),
            token))?.Node;
    }

    private async Task<FlopSolveRecalcSubmission> SubmitRecalc(string nodeId, CancellationToken token)
    {
        var result = await _service.SubmitRecalcAsync(Solve.SolveId, ToApiNodeId(nodeId), token);
        return Unwrap(result, nodeId, RecalcOperation(nodeId));
    }

    /// <summary>A node's own read, made sure the spot's seats are resolved.</summary>
    private async Task<SolverNodeResponse> ReadSpotNode(string nodeId, CancellationToken token)
    {
        var view = await ReadNode(nodeId, token);
        await EnsureSpot(view, token);
        return view;
    }

    /// <summary>A node's read straight from the store when it's there — no round trip for something already read.</summary>
    private async Task<SolverNodeResponse> KnownSpotNode(string nodeId, CancellationToken token)
    {
        // A remembered read is used even if live or stale; only a node never read costs a round
        // trip.
        var view = KnownNode(nodeId) ?? await ReadNode(nodeId, token);
        await EnsureSpot(view, token);
        return view;
    }

    /// <summary>One player's own read — the acting seat's rows when it's to act, its own range read otherwise.</summary>
    private async Task<SolverNodeData> ReadOwnData(AbsolutePosition position, string nodeId, CancellationToken token)
    {
        var view = await KnownSpotNode(nodeId, token);
        var seat = ToApiSeat(position);
        // The acting seat goes through ReadActingData, so it gets its strategy rows and not just
        // the EV section.
        return seat == view.Node.ActingPosition
            ? await ReadActingData(nodeId, view, token)
            : await ReadData(nodeId, seat, OtherPlayerInclude, token);
    }

    /// <summary>One seat's read at a node — its dealt range when it isn't to act, its own rows otherwise.</summary>
    private async Task<SolverNodeData?> ReadSeatData(Node node, SolverNodeResponse view, AbsolutePosition position, CancellationToken token)
    {
        // A seat that isn't in the hand gets no read.
        if (!IsInHand(view, position))
            return null;

        return position == node.ActingPlayerPosition
            ? await ReadActingData(node.Id, view, token)
            : await ReadOtherPlayerData(node.Id, view, ToApiSeat(position), token);
    }

    /// <summary>The acting player's own read — its rows, or nothing to serve while a live one is waiting.</summary>
    private async Task<SolverNodeData> ReadActingData(string nodeId, SolverNodeResponse view, CancellationToken token) =>
        // Acting data that came with the node is served as it is.
        view.ActingData is { } acting
            ? acting
            : view.Live?.State == "waiting"
                ? NoReading
                : await ReadData(nodeId, ActingApiSeat(view), ActingInclude(view), token);

    /// <summary>
    /// The not-to-act seat's read. At a live node the last reading with weights keeps being served; while the node
    /// is waiting, the last reading (or nothing) is served.
    /// </summary>
    private async Task<SolverNodeData> ReadOtherPlayerData(string nodeId, SolverNodeResponse view, string seat, CancellationToken token)
    {
        // Away from live nodes, the seat's reading follows the ordinary store rules.
        if (view.DataStatus != "live")
            return await ReadData(nodeId, seat, OtherPlayerInclude, token);

        ForgetReadingsOfAReplacedSolve();

        var previous = _data.GetValueOrDefault(DataKey(nodeId, seat, OtherPlayerInclude));

        // While waiting, the last reading is shown even if it has no weights, or NoReading when
        // there was none. Once the node is running, a reading with weights is kept and only an
        // empty one is asked again.
        return view.Live?.State == "waiting"
            ? previous ?? NoReading
            : previous is { Weights.Count: > 0 } ? previous : await ReadData(nodeId, seat, OtherPlayerInclude, token);
    }

    /// <summary>One node-data read; a stored reading is served from the store, any other is asked again.</summary>
    private async Task<SolverNodeData> ReadData(string nodeId, string seat, string include, CancellationToken token)
    {
        var key = DataKey(nodeId, seat, include);

        ForgetReadingsOfAReplacedSolve();

        // Only a stored reading is reused. Live or unsolved readings are fetched again on every
        // call, so polling sees fresh values.
        if (_data.TryGetValue(key, out var settled) && settled.DataStatus == "stored")
            return settled;

        var result = await _service.GetNodeDataAsync(Solve.SolveId, ToApiNodeId(nodeId), seat, include, token);
        var data = Unwrap(result, nodeId);

        // The serving solve may have been replaced while the read was out.
        ForgetReadingsOfAReplacedSolve();
        _data[key] = data;

        return data;
    }

    /// <summary>The spot's read, as remembered — no round trip, and no recording of its own.</summary>
    private SolverNodeResponse? KnownNode(string nodeId)
    {
        ForgetReadingsOfAReplacedSolve();
        return _nodes.GetValueOrDefault(nodeId);
    }

    /// <summary>
    /// Discards every reading saved against an attempt the service has since replaced.
    /// </summary>
    private void ForgetReadingsOfAReplacedSolve()
    {
        // The check and the clear happen under one lock, so two threads can't both see the old id
        // and clear twice, or clear while the other records the new id.
        using var gateScope = _readingsGate.EnterScope();

        // The serving attempt is asked afresh on every cache touch. A changed id empties node and
        // data readings together, so a node from one solve is never paired with data from another.
        var serving = _service.GetServingSolveId(Solve.SolveId);
        if (serving == _servingSolveId)
            return;

        _servingSolveId = serving;
        _nodes.Clear();
        _data.Clear();
    }

    /// <summary>
    /// Resolves — once — which API seats the spot's out-of-position and in-position players are, from the root node:
    /// the root's seat to act, then the first other seat that hasn't folded.
    /// </summary>
    private async Task EnsureSpot(SolverNodeResponse view, CancellationToken token)
    {
        if (_spot is not null)
            return;

        // The seats come from the root node. When the node passed in is the root, it is used as
        // is, saving a second read.
        var root = view.Node.NodeId == _apiRootNodeId
            ? view
            : await ReadNode(_rootNodeId, token);
        var oopSeat = root.Node.ActingPosition
            ?? throw new InvalidOperationException("The root of a solve has no player to act.");
        // The in-position seat is the first unfolded seat other than the one to act. First throws
        // if there is no such seat, and the seat is null when the root came without a table.
        var ipSeat = root.Table?.Seats.First(seat => !seat.HasFolded && seat.Position != oopSeat).Position;
        // Set once and never reset, even when the serving solve changes.
        _spot = new Spot(oopSeat, ipSeat);
    }
    #endregion

    #region Translations
    /// <summary>A node read from the API as the Ui's node, its seats and amounts in the client's names and chips.</summary>
    private Node ToNode(string nodeId, SolverNodeResponse view)
    {
        var bbInChips = view.Node.BbInChips;
        var tableState = view.Table
            ?? throw new InvalidOperationException("The node came without its table.");

        var playerStacks = new Dictionary<AbsolutePosition, float>();
        var playersChipsOut = new Dictionary<AbsolutePosition, float>();
        foreach (var tableSeat in tableState.Seats)
        {
            if (ToTableSeat(tableSeat.Position) is not { } seat)
                continue;

            // Stacks and bets arrive in big blinds and are stored in chips; e.g. 100 bb at 20
            // chips per BB is 2000.
            playerStacks[seat] = tableSeat.StackBb * bbInChips;
            playersChipsOut[seat] = tableSeat.BetBb * bbInChips;
        }

        var action = _actionsByChild.TryGetValue(nodeId, out var viewAction) ? viewAction : null;
        return new Node
        {
            Id = nodeId,
            Board = [.. NodeId.GetBoardCards(nodeId)],
            MainPot = tableState.MainPotBb * bbInChips,
            Type = ToNodeType(view.Node.Kind),
            ActingPlayerPosition = ToClientSeat(view.Node.ActingPosition),
            PlayerAction = action is null ? null : ToPlayerAction(action, bbInChips),
            PlayerStacks = playerStacks,
            PlayersChipsOut = playersChipsOut,
            ChildCount = view.Actions?.Count ?? 0,
            Flags = [],
        };
    }

    /// <summary>The API's action row as the Ui's child node; a decision child's acting seat is the other one of its parent's.</summary>
    private Node ToChildNode(string parentNodeId, SolverNodeResponse parent, ActionOptionView action) => new()
    {
        Id = ToClientNodeId(action.NodeId),
        Board = [.. NodeId.GetBoardCards(parentNodeId)],
        Type = ToNodeType(action.ChildKind),
        ActingPlayerPosition = action.ChildKind == "decision"
            ? ToClientSeat(parent.Node.ActingPosition) == _oop ? _ip : _oop
            : null,
        PlayerAction = ToPlayerAction(action, parent.Node.BbInChips),
        Flags = [],
    };

    private static NodeType ToNodeType(string kind) => kind switch
    {
        "decision" => NodeType.Decision,
        "split" => NodeType.Chance,
        _ => NodeType.Terminal
    };

    /// <summary>An action on the API's scale — its exact chip amount when the leg had one.</summary>
    private static PlayerAction ToPlayerAction(ActionOptionView action, float bbInChips) => new(
        type: Enum.Parse<ActionType>(action.ActionType, true),
        amount: action.AmountChips,
        bbInChips: bbInChips,
        percentOfPot: action.PercentOfPot,
        isAllin: action.IsAllIn);

    /// <summary>The last-acted entry, in the client's scale (the API's never carries an exact amount).</summary>
    private static PlayerAction ToPlayerAction(LastActionView action, float bbInChips) => new(
        type: Enum.Parse<ActionType>(action.ActionType, true),
        amount: action.AmountBb * bbInChips,
        bbInChips: bbInChips,
        percentOfPot: 0f,
        isAllin: false);

    /// <summary>A node's data as the consoles' weights and combo → group weights, in the API's one range order.</summary>
    private static (Dictionary<string, float> Combos, Dictionary<string, float> Groups) MapRange(SolverNodeData data)
    {
        // An empty weight list gives empty maps rather than mapping nothing into combo names.
        if (data.Weights.Count == 0)
            return ([], []);

        var weights = data.Weights.ToList();
        return (PokerHelper.MapComboFloatsToComboNames(weights), PokerHelper.MapComboWeightsToComboGroupNames(weights));
    }

    /// <summary>
    /// The acting player's strategy view out of a node's read — each action's frequencies and EVs per combo and per
    /// combo group. Without EVs, the EV readouts are <see langword="NaN"/>.
    /// </summary>
    private List<PlayerActionOption> ToStrategy(SolverNodeResponse view, SolverNodeData data)
    {
        if (data.Frequencies is not { Count: > 0 } frequencies)
            return [];

        var bbInChips = view.Node.BbInChips;
        var weights = data.Weights.ToList();
        // ToDictionary throws if two actions share a child id. The lookup below expects every
        // row's action to be one of the node's.
        var actionsByNode = (view.Actions ?? []).ToDictionary(action => action.NodeId);

        // Group frequencies are weighted by the seat's range, so combos missing from the range
        // don't sway a group.
        var comboGroupFrequencies = PokerHelper.ConvertComboStrategyToComboGroups(
            [.. frequencies.Select(row => (IList<float>)row.ToList())], weights);

        var strategy = new List<PlayerActionOption>(frequencies.Count);
        for (var index = 0; index < frequencies.Count; index++)
        {
            // Frequency rows, EV rows and data.Actions are read by the same index, so all three
            // must list the actions in the same order.
            var childNodeId = data.Actions[index].NodeId;
            // EVs come per action in big blinds and are scaled to chips.
            List<float>? comboEvs = data.EvsBb is { Count: > 0 } evs
                ? [.. evs[index].Select(ev => ev * bbInChips)]
                : null;

            strategy.Add(new PlayerActionOption
            {
                NodeId = ToClientNodeId(childNodeId),
                PlayerAction = ToPlayerAction(actionsByNode[childNodeId], bbInChips),
                ComboFrequencies = PokerHelper.MapComboFloatsToComboNames([.. frequencies[index]]),
                ComboGroupFrequencies = PokerHelper.MapComboGroupFloatsToComboGroupNames([.. comboGroupFrequencies[index]]),
                ComboEvs = comboEvs is not null ? PokerHelper.MapComboFloatsToComboNames(comboEvs) : NoComboEvs,
                ComboGroupEvs = comboEvs is not null
                    ? PokerHelper.MapComboGroupFloatsToComboGroupNames(PokerHelper.ConvertComboEvsToComboGroups(comboEvs, weights))
                    : NoComboGroupEvs
            });
        }

        return strategy;
    }
    #endregion

    #region Failures
    private T Unwrap<T>(Result<T, ApiError> result, string nodeId, SolverLoadOperation operation = SolverLoadOperation.PostflopSim)
    {
        if (!result.IsError)
            return result.Value;
        // Cancellation aborts like a library solve — never a load failure.
        if (result.Error.Kind == ApiErrorKind.ClientCanceled)
            throw new OperationCanceledException(result.Error.Details);
        throw LoadFailure(nodeId, result.Error, operation);
    }

    /// <summary>
    /// The domain exception the console does its load-failure handling on, from an API failure.
    /// </summary>
    private SolverLoadException LoadFailure(string nodeId, ApiError error, SolverLoadOperation operation) =>
        new("Failed to read the solve", error)
        {
            Operation = operation,
            NodeId = nodeId,
            PokerSimId = Solve.SourcePokerSimId
        };

    /// <summary>A recalculation that was submitted but never answered.</summary>
    private SolverLoadException RecalcFailure(string nodeId) =>
        LoadFailure(nodeId, new ApiError(ApiErrorKind.Unspecified, "Couldn't solve this spot. Try again."), RecalcOperation(nodeId));

    /// <summary>The recalculation operation a node's street calls for.</summary>
    private static SolverLoadOperation RecalcOperation(string nodeId) =>
        NodeId.GetStreet(nodeId) == Street.River
            ? SolverLoadOperation.RiverRecalc
            : SolverLoadOperation.TurnRecalc;
    #endregion

    /// <summary>One spot's two seats — the out-of-position one named for what the API calls it, then the other.</summary>
    private sealed record Spot(string ApiOopSeat, string? ApiIpSeat);
}
