using System.Reflection;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.UniversalSolver;
using Poker.Solvers.UniversalSolver.Solvers;

namespace Belrirel.Core.Tests;

public class SolverStateTests
{
    private sealed class NoDownloads : ISimManagerFactory, ISimManager
    {
        public ISimManager Create() => this;
        public event Action<bool>? DownloadingSimStatusChanged { add { } remove { } }
        public Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenPreflopSim(PreflopSimInfo simInfo, BelrirelFeature? featureContext = null, CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenPostflopSim(PostflopSimInfo simInfo, string? board, BelrirelFeature? featureContext = null, CancellationToken token = default) => throw new NotSupportedException();
        public Dictionary<string, double> GetAvailableFlops(PostflopSimInfo simInfo) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenOnDemandRecalc(PostflopSimInfo simInfo, OnDemandSolveInfo solveInfo, Action<float>? onProgress = null, CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenRiverCloudRecalc(PostflopSimInfo simInfo, RiverSolveInfo riverSolveInfo, CancellationToken token = default) => throw new NotSupportedException();
    }

    private sealed class MemorySource(byte[] data) : ILucFileSource
    {
        public Task<long> GetLengthAsync(CancellationToken token = default) => Task.FromResult((long)data.Length);
        public Task<byte[]> ReadRangeAsync(long start, long endExclusive, CancellationToken token = default) => Task.FromResult(data[(int)start..(int)endExclusive]);
    }

    /// <summary>The stand-in server's heads-up sim, whose only stored flop is Kh7d2c (after the SB's raise is called).</summary>
    private sealed class StoredFlop : ISimManagerFactory, ISimManager
    {
        public ISimManager Create() => this;
        public event Action<bool>? DownloadingSimStatusChanged { add { } remove { } }
        public Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenPreflopSim(PreflopSimInfo simInfo, BelrirelFeature? featureContext = null, CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenPostflopSim(PostflopSimInfo simInfo, string? board, BelrirelFeature? featureContext = null, CancellationToken token = default)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Belrirel.sln")))
                dir = dir.Parent!;
            var file = File.ReadAllBytes(Path.Combine(dir.FullName, "stubs/Belrirel.Api.Server/data/sims/postflop/hu-srp", board + ".luc"));
            var loadInfo = new SolverLoadInfo(simInfo.Id, simInfo.FileType, false, simInfo.TableSize, [AbsolutePosition.SB, AbsolutePosition.BB], simInfo.BigBlind);
            return Task.FromResult<Result<SolverLoadInput, ApiError>>(new LucPostflopLoadInput(new MemorySource(file), "flop", loadInfo));
        }
        public Dictionary<string, double> GetAvailableFlops(PostflopSimInfo simInfo) => new() { ["Kh7d2c"] = 1 };
        /// <summary>The last on-demand recalc asked for; the cloud answers it with 404.</summary>
        public OnDemandSolveInfo? OnDemandRequest { get; private set; }
        public Task<Result<SolverLoadInput, ApiError>> OpenOnDemandRecalc(PostflopSimInfo simInfo, OnDemandSolveInfo solveInfo, Action<float>? onProgress = null, CancellationToken token = default)
        {
            OnDemandRequest = solveInfo;
            return Task.FromResult<Result<SolverLoadInput, ApiError>>(new ApiError(ApiErrorKind.NotFound, "Server returned 404 (NotFound)", System.Net.HttpStatusCode.NotFound));
        }
        public Task<Result<SolverLoadInput, ApiError>> OpenRiverCloudRecalc(PostflopSimInfo simInfo, RiverSolveInfo riverSolveInfo, CancellationToken token = default) => throw new NotSupportedException();
    }

    /// <summary>A Luc postflop solver that counts its disposals.</summary>
    private sealed class CountedLucPostflopSolver : LucPostflopSolver, IUniversalSolver
    {
        public int Disposals { get; private set; }
        void IDisposable.Dispose() => Disposals++;
    }

    private static PokerSim HeadsUpSrp() => new()
    {
        Id = Guid.NewGuid(),
        TableSize = 2,
        StartingStacksInBb = [100, 100],
        PostflopSimInfos =
        [
            new PostflopSimInfo
            {
                Id = Guid.NewGuid(), FileType = SimFileType.LucPost, TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100, 100],
                PreflopLine = "r:0:b25:c", Position1 = AbsolutePosition.BB, Position2 = AbsolutePosition.SB,
            },
        ]
    };

    [Fact]
    public async Task ChildrenOfAFlopDealtInOtherSuitsThanTheStoredOneKeepTheDealtFlop()
    {
        // Ks7h2d is served from the stored Kh7d2c, with the suits mapped.
        using var solver = new BelrirelSolver(HeadsUpSrp(), new BelrirelSolverOptions(), new StoredFlop());

        var children = await solver.GetNodeChildren("r:0:b25:c:Ks7h2d");

        Assert.Equal(["r:0:b25:c:Ks7h2d:b975"], children.Select(n => n.Id));
        Assert.NotNull(await solver.GetNode(children[0].Id));
    }

    [Fact]
    public async Task AHeadsUpTurnRecalcSendsTheSmallBlindsRangeAsInPosition()
    {
        // On the stored flop the big blind (out of position) shoves every hand and the small blind
        // calls a quarter of the time.
        var sims = new StoredFlop();
        var options = new BelrirelSolverOptions
        {
            UseOnDemandRecalc = true,
            RecalcConfiguration = new RecalcConfiguration { BettingConfigurations = [new UpiBettingConfiguration()] },
        };
        using var state = new SolverState(HeadsUpSrp(), sims, options, Serilog.Log.Logger);

        await Assert.ThrowsAsync<SolverLoadException>(() => state.GetSolver("r:0:b25:c:Kh7d2c:b975:c:Td", CancellationToken.None));

        Assert.Equal(0.25f, sims.OnDemandRequest!.IpRange.Distinct().Single());
        Assert.Equal(1f, sims.OnDemandRequest.OopRange.Distinct().Single());
    }

    [Fact]
    public async Task PreflopNodesOfASimWithoutPreflopFileComeFromTheTreeOfItsPostflopLines()
    {
        var sim = new PokerSim
        {
            TableSize = 2,
            StartingStacksInBb = [100, 100],
            PostflopSimInfos =
            [
                new PostflopSimInfo { TableSize = 2, SmallBlind = 1, BigBlind = 2, StartingStacksInBb = [100, 100], PreflopLine = "r:0:c:c" },
                new PostflopSimInfo { TableSize = 2, SmallBlind = 1, BigBlind = 2, StartingStacksInBb = [100, 100], PreflopLine = "r:0:b6:c" },
            ]
        };
        using var state = new SolverState(sim, new NoDownloads(), new BelrirelSolverOptions(), Serilog.Log.Logger);

        var solver = await state.GetSolver("r:0", CancellationToken.None);

        Assert.IsType<PreflopTreeSolver>(solver);
        Assert.Equal(2f, state.PreflopBbInChips);
        var children = await solver.GetNodeChildren("r:0", CancellationToken.None);
        Assert.Equal(["r:0:c", "r:0:b6"], children.Select(n => n.Id));
        Assert.Equal(AbsolutePosition.BB, children[0].ActingPlayerPosition);
    }

    [Fact]
    public async Task AFlopTreeIsDisposedWhenTheTreeOfAnotherFlopReplacesIt()
    {
        using var state = new SolverState(HeadsUpSrp(), new StoredFlop(), new BelrirelSolverOptions(), Serilog.Log.Logger);
        var loaded = new List<CountedLucPostflopSolver>();
        typeof(SolverState).GetProperty("LucPostflopSolverFactory", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(state, (Func<IUniversalSolver>)(() => { var solver = new CountedLucPostflopSolver(); loaded.Add(solver); return solver; }));

        // Ks7h2d is served from the same stored flop, but under another public flop.
        await state.GetSolver("r:0:b25:c:Kh7d2c", CancellationToken.None);
        await state.GetSolver("r:0:b25:c:Ks7h2d", CancellationToken.None);

        Assert.Equal([1, 0], loaded.Select(solver => solver.Disposals));
    }
}
