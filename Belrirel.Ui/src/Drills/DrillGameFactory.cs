using System.Runtime.CompilerServices;
using System.Threading.Channels;
using Belrirel.Core.Drills;
using Belrirel.Core.Drills.Agents;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills.Agents;
using Belrirel.Ui.Features.Shared.Services;
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using ICloudSimService = Belrirel.Ui.Features.Shared.Services.ICloudSimService;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.Utilities;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Features.Drills;

public class DrillGameFactory
{
    private readonly ISimManagerFactory _simManagerFactory;
    private readonly ILogger<DrillGameFactory> _logger;
    private readonly ICloudSimService _cloudSimService;
    private int _gameCount;
    private Guid _sessionId;

    private SimLibrary? _simLibrary;
    private Guid _lastPokerSimId;
    private PokerSim? _pokerSim;

    private PrefetchQueue<DrillGame, ApiError>? _gameQueue;
    /// <summary>
    /// Weak keys: an entry does not keep its game alive and disappears once the game is collected.
    /// </summary>
    private readonly ConditionalWeakTable<DrillGame, DrillConfiguration> _gameSources = new();

    // Rotation state, reset per session by StartPrefetch. _drillBag is null when the consumer
    // supplied a single configuration so single-config sessions pay zero overhead.
    private ShuffleBag<DrillConfiguration>? _drillBag;
    private DrillConfiguration? _rotatingDrill;
    private int _handsLeftInOrbit;

    // Per-drill seat-rotation counter. Keyed by DrillConfiguration.Id so each drill in a session
    // has its own seat cycle independent of session-wide _gameCount.
    private readonly Dictionary<Guid, int> _seatIndexByDrill = new();

    public DrillGameFactory(ISimManagerFactory simManagerFactory, ILogger<DrillGameFactory> logger,
        ICloudSimService cloudSimService)
    {
        _simManagerFactory = simManagerFactory;
        _logger = logger;
        _cloudSimService = cloudSimService;
    }

    public void StartPrefetch(DrillType drillType, DrillConfiguration configuration,
        OpponentDrillBehavior opponentDrillBehavior)
    {
        StartPrefetch(drillType, new[] { configuration }, opponentDrillBehavior);
    }

    public void StartPrefetch(DrillType drillType, IReadOnlyList<DrillConfiguration> configurations,
        OpponentDrillBehavior opponentDrillBehavior)
    {
        StopPrefetch();

        // Only the session id and rotation state are renewed per session; _gameCount, the cached
        // library and the current sim carry over.
        _sessionId = Guid.NewGuid();
        // Re-session resets the rotation state so a fresh session starts a new drill cycle.
        ResetRotation(configurations);

        // Leaderboard drills hold one prepared hand ahead; other drills hold three.
        var queueDepth = drillType == DrillType.Leaderboard ? 1 : 3;
        _gameQueue = new PrefetchQueue<DrillGame, ApiError>(async ct =>
        {
            // configurations must hold at least one entry; an empty list makes this index throw
            // when a hand is produced.
            var profile = configurations[0];

            // Resolve the DrillConfiguration we'll consume for THIS hand. Single-config
            // sessions skip the rotation entirely (no bag, no shared-state mutation).
            // Rotating sessions pull from a shuffled bag, fix the hero for the drill's
            // whole orbit, and place AI positions every hand.
            DrillConfiguration cfg;
            if (_drillBag is null)
            {
                // Clone per hand so seat assignment fills the copy, never the caller's
                // configuration.
                cfg = CloneDrillConfig(profile);
            }
            else
            {
                var next = await NextRotatingConfiguration().ConfigureAwait(false);
                if (next.IsError) return next.Error;
                profile = _rotatingDrill!;       // Catalog entry; basis for FK and source-tracking.
                cfg = next.Value;                // Per-hand clone consumed by this DrillGame.
            }

            var gameResult = await FetchNextGame(drillType, cfg, opponentDrillBehavior, ct)
                .ConfigureAwait(false);
            if (!gameResult.IsSuccess) return gameResult;

            // Track against PROFILE, not the clone: FK integrity + analytics must point at the
            // catalog Drill the user trained against, not the throwaway per-hand instance.
            _gameSources.AddOrUpdate(gameResult.Value, profile);

            // Start the game while prefetching; a failed game is disposed here because it will
            // never be handed out.
            try
            {
                await gameResult.Value.StartGame(ct).ConfigureAwait(false);
            }
            catch (SolverLoadException ex)
            {
                gameResult.Value.Dispose();
                return new ApiError(ApiErrorKind.Unspecified,
                    "Failed to load the solver for this drill", ex.ApiError?.StatusCode, null, ex);
            }
            catch (Exception ex)
            {
                gameResult.Value.Dispose();
                return new ApiError(ApiErrorKind.Unspecified,
                    "An error occurred while preloading a drill", null, null, ex);
            }

            return gameResult;
        }, queueDepth);
        _gameQueue.Start();
    }

    public void StopPrefetch()
    {
        _gameQueue?.Dispose();
        _gameQueue = null;
    }

    public async Task<Result<DrillGame, ApiError>> BuildReplayGame(
        DrillType drillType,
        DrillConfiguration configuration,
        DrillReplaySnapshot replaySnapshot,
        OpponentDrillBehavior opponentDrillBehavior,
        CancellationToken ct = default)
    {
        // Replay never assigns seats, so the hero must come from the configuration.
        if (configuration.HeroPosition == null)
        {
            return new ApiError(ApiErrorKind.Unspecified,
                "Replay configuration must have a hero position pinned");
        }

        var cfg = CloneDrillConfig(configuration);
        // A replay gets its own game id instead of the session id, and takes its RNG mode from the
        // snapshot.
        var gameId = Guid.NewGuid();
        var drillGame = new DrillGame(
            drillType,
            cfg.ToDrillSetup(),
            _simManagerFactory,
            _logger,
            replaySnapshot.RngMode,
            gameId,
            replaySnapshot);

        // First() throws when PokerSims is empty.
        var pokerSim = cfg.PokerSims.First();
        var positions = PokerHelper.GetAbsolutePositions(pokerSim.TableSize, pokerSim.StraddleType);
        // One replay agent plays every seat, hero included, from the snapshot.
        var agent = new ReplayDrillAgent(replaySnapshot);
        foreach (var position in positions)
        {
            drillGame.SetAgent(position, agent);
        }

        try
        {
            await drillGame.StartGame(ct).ConfigureAwait(false);
        }
        catch (SolverLoadException ex)
        {
            drillGame.Dispose();
            return new ApiError(ApiErrorKind.Unspecified,
                "Failed to load the solver for this drill replay", ex.ApiError?.StatusCode, null, ex);
        }
        catch (OperationCanceledException ex)
        {
            drillGame.Dispose();
            return new ApiError(ApiErrorKind.ClientCanceled,
                "Client cancelled the drill replay build", null, null, ex);
        }
        catch (Exception ex)
        {
            drillGame.Dispose();
            return new ApiError(ApiErrorKind.Unspecified,
                "An error occurred while preparing the drill replay", null, null, ex);
        }

        return drillGame;
    }

    /// <summary>
    /// Returns the catalog configuration recorded by the producer; null for replay games and for
    /// hands that failed before tracking.
    /// </summary>
    public DrillConfiguration? GetSourceConfiguration(DrillGame drillGame)
    {
        return _gameSources.TryGetValue(drillGame, out var configuration) ? configuration : null;
    }

    public async Task<Result<DrillGame, ApiError>> NextGame(CancellationToken ct)
    {
        // Calling before StartPrefetch or after StopPrefetch throws rather than returning an
        // error.
        if (_gameQueue == null)
        {
            throw new InvalidOperationException(
                "Cannot start a new drill because the prefetch queue has not been started");
        }

        try
        {
            return await _gameQueue.DequeueAsync(ct).ConfigureAwait(false);
        }
        catch (ChannelClosedException ex)
        {
            return new ApiError(ApiErrorKind.ClientCanceled,
                "Client closed the prefetch channel", null, null, ex);
        }
        catch (OperationCanceledException ex)
        {
            return new ApiError(ApiErrorKind.ClientCanceled,
                "Client cancelled the prefetch queue", null, null, ex);
        }
        catch (Exception ex)
        {
            return new ApiError(ApiErrorKind.Unspecified,
                "Failed to get next game from prefetch queue", null, null, ex);
        }
    }

    private async Task<Result<DrillGame, ApiError>> FetchNextGame(DrillType drillType,
        DrillConfiguration configuration, OpponentDrillBehavior opponentDrillBehavior,
        CancellationToken ct = default)
    {
        // Two distinct seat-assignment policies:
        //   - Leaderboard drills switch sim libraries on a cycle and rotates the hero seat across
        //     that library's positions (AssignHeroLeaderboardSeat).
        //   - Other drills fill in whichever of the hero and villain seats the configuration
        //     leaves open, cycling through the seats active at the drill's node.
        if (drillType == DrillType.Leaderboard)
        {
            // Only the hero seat is assigned here. This runs before SwitchPokerSimsEveryRound, so
            // on the first hand AssignHeroLeaderboardSeat loads the library itself.
            if (!configuration.HeroPosition.HasValue)
            {
                var seatAssignment = await AssignHeroLeaderboardSeat(configuration)
                    .ConfigureAwait(false);
                if (seatAssignment.IsError) return seatAssignment.Error;
            }

            var swapResult = await SwitchPokerSimsEveryRound(configuration, drillType)
                .ConfigureAwait(false);
            if (swapResult.IsError) return swapResult.Error;
        }
        else
        {
            // Single-config sessions cycle seats by the session-wide _gameCount; rotating sessions
            // have already filled both seats unless no villain candidate existed.
            if (!configuration.HeroPosition.HasValue || !configuration.VillainPosition.HasValue)
            {
                var seatAssignment = await AssignHeroAndVillainSeatsForCustomDrill(
                    configuration, _gameCount).ConfigureAwait(false);
                if (seatAssignment.IsError) return seatAssignment.Error;
            }
        }

        // Counts every hand built, including ones whose StartGame later fails in the producer.
        _gameCount++;

        // Falls back to the user's RNG setting when the configuration has none.
        var drillGame = new DrillGame(drillType, configuration.ToDrillSetup(),
            _simManagerFactory, _logger, configuration.RngMode ?? UserConfig.Settings.RngMode,
            _sessionId);
        SeatAgents(drillGame, opponentDrillBehavior);

        return drillGame;
    }

    // Sets the InteractiveDrillAgent on the configuration's hero seat and the drill-specific
    // AI on every other seat.
    private static void SeatAgents(DrillGame drillGame, OpponentDrillBehavior opponentDrillBehavior)
    {
        var pokerSim = drillGame.Configuration.PokerSim;
        var heroPosition = drillGame.Configuration.HeroPosition;
        var positions = PokerHelper.GetAbsolutePositions(pokerSim.TableSize, pokerSim.StraddleType);
        // One opponent agent instance is shared by every non-hero seat; the hero gets a fresh
        // interactive agent.
        var opponentDrillAgent = new OpponentDrillAgent(opponentDrillBehavior);

        foreach (var position in positions)
        {
            if (position == heroPosition) drillGame.SetAgent(position, new InteractiveDrillAgent());
            else drillGame.SetAgent(position, opponentDrillAgent);
        }
    }

    // Field-by-field clone. PokerSimIds is copied into a new list; the other collections,
    // such as ForcedRngs, are shared with the source configuration, so avoid mutating them
    // in place.
    private static DrillConfiguration CloneDrillConfig(DrillConfiguration configuration)
    {
        return new DrillConfiguration
        {
            Id = configuration.Id,
            Name = configuration.Name, // Carry the display name through so prefetched clones show it.
            PreflopOrPostflop = configuration.PreflopOrPostflop,
            SimLibraryId = configuration.SimLibraryId,
            PokerSimIds = configuration.PokerSimIds.ToList(),
            PokerSims = configuration.PokerSims,
            ForcedNodeId = configuration.ForcedNodeId,
            HeroPosition = configuration.HeroPosition,
            VillainPosition = configuration.VillainPosition,
            EndPoint = configuration.EndPoint,
            RecalcConfigurationId = configuration.RecalcConfigurationId,
            IsForcingRecalcTurns = configuration.IsForcingRecalcTurns,
            IsForcingRecalcRivers = configuration.IsForcingRecalcRivers,
            SolverOptions = configuration.SolverOptions,
            PreflopHands = configuration.PreflopHands,
            FlopFilter = configuration.FlopFilter,
            ForcedHeroCards = configuration.ForcedHeroCards,
            ForcedRngs = configuration.ForcedRngs,
            RngMode = configuration.RngMode
        };
    }

    internal async Task<Result<ApiError>> SwitchPokerSimsEveryRound(
        DrillConfiguration drillGameConfigClone, DrillType drillType)
    {
        // Fetches the library list on every call, so each hand pays a service round-trip.
        var simLibraries = drillType == DrillType.Leaderboard
            ? await _cloudSimService.GetLeaderboardSimLibraries().ConfigureAwait(false)
            : await _cloudSimService.GetSimLibraries().ConfigureAwait(false);
        if (simLibraries.IsError) return simLibraries.Error;

        var simLibraryResult = GetSimLibrary(simLibraries.Value, drillGameConfigClone.SimLibraryId);
        if (simLibraryResult.IsError) return simLibraryResult.Error;
        _simLibrary = simLibraryResult.Value;

        var positions = PokerHelper.GetAbsolutePositions(_simLibrary.TableSize, _simLibrary.StraddleType);
        // Reads _gameCount before FetchNextGame increments it, so hand 0 always draws a sim. If
        // the library yields 6 positions, a new sim is drawn at hands 0, 6, 12 and so on.
        if (_gameCount % positions.Count == 0 ||
            (_pokerSim != null && _simLibrary.PokerSims.All(p => p.Id != _pokerSim.Id)))
        {
            var filteredSims = _simLibrary.PokerSims.ToList();
            // Sims with BiggestStack under 6 are never drawn.
            filteredSims.RemoveAll(p => p.BiggestStack < 6f);
            if (filteredSims.Count == 0)
            {
                return new ApiError(ApiErrorKind.NotFound,
                    "No compatible poker sims are available in this cloud sim library.");
            }

            // Avoid repeating the previous sim when there is an alternative; a single sim repeats.
            if (filteredSims.Count > 1)
                filteredSims.RemoveAll(p => p.Id == _lastPokerSimId);

            _pokerSim = filteredSims[Random.Shared.Next(filteredSims.Count)];
            _lastPokerSimId = _pokerSim.Id;
        }

        // Covers calls where no sim has yet been drawn on this factory.
        if (_pokerSim == null) return new ApiError(ApiErrorKind.NotFound, "Poker sim not found.");

        // Assign fresh single-entry lists rather than editing in place, because CloneDrillConfig
        // shares PokerSims with the source configuration.
        drillGameConfigClone.PokerSimIds = new(1) { _lastPokerSimId };
        drillGameConfigClone.PokerSims = new(1) { _pokerSim };
        return Result<ApiError>.Success();
    }

    // Primes a session's rotation state. Called once per StartPrefetch — never per-hand,
    // which is what keeps the 3-deep prefetch queue producing hands from the SAME drill in
    // the current orbit. The bag handles random order across orbits; _handsLeftInOrbit
    // and _rotatingDrill are picked when NextRotatingConfiguration starts the first new orbit.
    internal void ResetRotation(IReadOnlyList<DrillConfiguration> configurations, Random? random = null)
    {
        // Zero or one configuration gives no bag, which sends the producer down the single-config
        // path.
        _drillBag = configurations.Count > 1
            ? new ShuffleBag<DrillConfiguration>(configurations, random)
            : null;
        _rotatingDrill = null;
        _handsLeftInOrbit = 0;
        // Clearing the counters restarts every drill at seat index 0.
        _seatIndexByDrill.Clear();
    }

    // Draws the next configuration for the rotating multi-drill session. A drill is picked
    // once and dealt for every hand it has coming (its orbit length); the orbit length is 1
    // when both hero and villain are fixed, and equals the positional seat-cycle length when
    // the hero is open (hero cycles that many spots).
    internal async Task<Result<DrillConfiguration, ApiError>> NextRotatingConfiguration()
    {
        var isNewOrbit = _handsLeftInOrbit == 0;
        if (isNewOrbit)
        {
            _rotatingDrill = _drillBag!.Next();
        }

        var drill = _rotatingDrill!;
        var clone = CloneDrillConfig(drill);
        var orbitLength = 1;
        if (!clone.HeroPosition.HasValue || !clone.VillainPosition.HasValue)
        {
            // The per-drill counter advances only when seat assignment succeeds.
            var seatIndex = _seatIndexByDrill.GetValueOrDefault(drill.Id);
            var seats = await AssignHeroAndVillainSeatsForCustomDrill(clone, seatIndex)
                .ConfigureAwait(false);
            if (seats.IsError) return seats.Error;

            _seatIndexByDrill[drill.Id] = seatIndex + 1;
            // Test the catalog drill, not the clone: the clone's hero was just filled in above.
            // The orbit spans the candidate count only when the hero is open; an open villain
            // alone keeps it at 1.
            if (!drill.HeroPosition.HasValue) orbitLength = seats.Value;
        }

        // Orbit length is fixed when the orbit starts. With 6 candidates the same drill is dealt 6
        // hands in a row, seat index advancing each hand.
        if (isNewOrbit)
        {
            _handsLeftInOrbit = orbitLength;
        }

        // An error return above skips this, so a failed new orbit leaves _handsLeftInOrbit at 0
        // and the next call draws another drill from the bag.
        _handsLeftInOrbit--;
        return clone;
    }

    /// <summary>
    /// A cached library is reused only when its Id matches; otherwise the fetch runs, and it
    /// cannot be cancelled.
    /// </summary>
    internal async Task<Result<ApiError>> AssignHeroLeaderboardSeat(DrillConfiguration drillGameConfigClone)
    {
        if (_simLibrary?.Id != drillGameConfigClone.SimLibraryId)
        {
            var simLibraries = await _cloudSimService.GetLeaderboardSimLibraries(CancellationToken.None)
                .ConfigureAwait(false);
            if (simLibraries.IsError) return simLibraries.Error;

            var simLibraryResult = GetSimLibrary(simLibraries.Value, drillGameConfigClone.SimLibraryId);
            if (simLibraryResult.IsError) return simLibraryResult.Error;
            _simLibrary = simLibraryResult.Value;
        }

        var positions = PokerHelper.GetAbsolutePositions(_simLibrary.TableSize, _simLibrary.StraddleType);
        // The hero walks positions in reverse order, keyed by _gameCount: with 6 positions, hand 7
        // takes reversed index 1.
        positions.Reverse();

        var heroPosition = positions[_gameCount % positions.Count];
        drillGameConfigClone.HeroPosition = heroPosition;

        return Result<ApiError>.Success();
    }

    // Fills whichever of the hero and villain seats the clone leaves open, cycling by
    // seatIndex through the positions still active at the drill's forced node.
    //
    // Returns the number of candidate positions, which the caller uses as the per-drill
    // orbit length when the hero is open-seat.
    private async Task<Result<int, ApiError>> AssignHeroAndVillainSeatsForCustomDrill(
        DrillConfiguration drillGameConfigClone, int seatIndex)
    {
        // Refetch only when nothing is cached or the cached library has a different Id.
        if (_simLibrary?.Id != drillGameConfigClone.SimLibraryId)
        {
            var simLibraries = await _cloudSimService.GetSimLibraries().ConfigureAwait(false);
            if (simLibraries.IsError) return simLibraries.Error;

            var simLibraryResult = GetSimLibrary(simLibraries.Value, drillGameConfigClone.SimLibraryId);
            if (simLibraryResult.IsError) return simLibraryResult.Error;
            _simLibrary = simLibraryResult.Value;
        }

        var allPositions = PokerHelper.GetAbsolutePositions(_simLibrary.TableSize, _simLibrary.StraddleType);

        // Narrow the candidate pool to the positions still active at the drill's ForcedNodeId,
        // so the hero and villain picked below can reach that node.
        List<AbsolutePosition> candidatePositions = allPositions;
        if (!string.IsNullOrEmpty(drillGameConfigClone.ForcedNodeId) &&
            drillGameConfigClone.ForcedNodeId != "r:0")
        {
            // An empty node or the root keeps the full position list.
            var activePositions = NodeId.GetActivePlayersAtNode(
                drillGameConfigClone.ForcedNodeId,
                _simLibrary.TableSize,
                _simLibrary.StraddleType);
            candidatePositions = allPositions.Where(p => activePositions.Contains(p)).ToList();
        }

        if (!drillGameConfigClone.HeroPosition.HasValue)
        {
            // Reversing here also reorders the pool the villain is drawn from, so the villain
            // order depends on whether the hero was open. An empty pool makes the modulo below
            // throw DivideByZeroException.
            candidatePositions.Reverse();
            var heroPosition = candidatePositions[seatIndex % candidatePositions.Count];
            drillGameConfigClone.HeroPosition = heroPosition;
        }

        if (!drillGameConfigClone.VillainPosition.HasValue)
        {
            // Pick the villain from the same active-at-node pool, excluding the hero.
            var villainCandidates = candidatePositions
                .Where(p => p != drillGameConfigClone.HeroPosition)
                .ToList();
            // When the hero is the only candidate, the villain stays unset.
            if (villainCandidates.Count > 0)
            {
                // Uses the same seatIndex as the hero: with 6 candidates and seatIndex 2, the hero
                // is reversed[2] and the villain is entry 2 of the other five.
                var villainPosition = villainCandidates[seatIndex % villainCandidates.Count];
                drillGameConfigClone.VillainPosition = villainPosition;
            }
        }

        // The count includes the hero's seat.
        return candidatePositions.Count;
    }

    private static Result<SimLibrary, ApiError> GetSimLibrary(IEnumerable<SimLibrary> libraries,
        Guid simLibraryId)
    {
        // First library with a matching Id wins; none gives NotFound.
        var result = libraries.FirstOrDefault(l => l.Id == simLibraryId);
        if (result == null) return new ApiError(ApiErrorKind.NotFound, "Sim library ID not found.");

        return result;
    }
}
