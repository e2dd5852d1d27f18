using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using Poker.Solvers.UniversalSolver.Solvers;

namespace Belrirel.Core.Tests;

public class SolverStateTests
{
    /// <summary>
    /// One object serves as both factory and manager. Every fetch throws, so the test fails if
    /// SolverState tries to download a sim.
    /// </summary>
    private sealed class NoDownloads : ISimManagerFactory, ISimManager
    {
        public ISimManager Create() => this;
        /// <summary>
        /// Subscriptions are accepted and dropped, because the status never changes here.
        /// </summary>
        public event Action<bool>? DownloadingSimStatusChanged { add { } remove { } }
        public Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenPreflopSim(PreflopSimInfo simInfo, BelrirelFeature? featureContext = null, CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenPostflopSim(PostflopSimInfo simInfo, string? board, BelrirelFeature? featureContext = null, CancellationToken token = default) => throw new NotSupportedException();
        public Dictionary<string, double> GetAvailableFlops(PostflopSimInfo simInfo) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenOnDemandRecalc(PostflopSimInfo simInfo, OnDemandSolveInfo solveInfo, Action<float>? onProgress = null, CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<SolverLoadInput, ApiError>> OpenRiverCloudRecalc(PostflopSimInfo simInfo, RiverSolveInfo riverSolveInfo, CancellationToken token = default) => throw new NotSupportedException();
    }

    [Fact]
    public async Task PreflopNodesOfASimWithoutPreflopFileComeFromTheTreeOfItsPostflopLines()
    {
        // There is no PreflopSimInfo, so the preflop tree has to be built from the PreflopLine of
        // each postflop sim. The two lines split after r:0.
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

        // r:0 is the root that both lines share.
        var solver = await state.GetSolver("r:0", CancellationToken.None);

        Assert.IsType<PreflopTreeSolver>(solver);
        // The big blind of 2 chips comes from the postflop infos' BigBlind.
        Assert.Equal(2f, state.PreflopBbInChips);
        var children = await solver.GetNodeChildren("r:0", CancellationToken.None);
        // Children appear in the lines' order and reach only one step below r:0.
        Assert.Equal(["r:0:c", "r:0:b6"], children.Select(n => n.Id));
        // Heads-up, the BB acts after the opening r:0.
        Assert.Equal(AbsolutePosition.BB, children[0].ActingPlayerPosition);
    }
}
