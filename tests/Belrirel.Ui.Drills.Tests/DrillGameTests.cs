using Belrirel.Core.Drills;
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Scoring;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Drills.Agents;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.Logging.Abstractions;
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Drills.Tests;

/// <summary>
/// Serves byte ranges of an in-memory file with an exclusive end. Offsets are cast to int, so a
/// file past int.MaxValue bytes cannot be sliced.
/// </summary>
sealed class MemorySource(byte[] data) : ILucFileSource
{
    public Task<long> GetLengthAsync(CancellationToken token = default) => Task.FromResult((long)data.Length);

    public Task<byte[]> ReadRangeAsync(long start, long endExclusive, CancellationToken token = default) =>
        Task.FromResult(data[(int)start..(int)endExclusive]);
}

/// <summary>
/// The cloud side of the sims: serves one preflop sim file and, where given, one flop file for every flop.
/// </summary>
sealed class CloudSims(Guid preflopId, byte[] file, byte[]? postflop = null) : ICloudSimService
{
    /// <summary>
    /// Only the id this instance was built with opens the file. Any other id returns an ApiError,
    /// so a sim whose preflop id does not match fails to load.
    /// </summary>
    public Task<Result<ILucFileSource, ApiError>> OpenPreflopSource(Guid preflopSimInfoId, CancellationToken token = default) =>
        Task.FromResult<Result<ILucFileSource, ApiError>>(preflopSimInfoId == preflopId
            ? new MemorySource(file)
            : new ApiError(ApiErrorKind.Unspecified, "no such sim"));

    /// <summary>
    /// Members the drill should not reach throw, so an unexpected call fails the test instead of
    /// returning empty data.
    /// </summary>
    public Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
    public Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
    /// <summary>
    /// Every board gets the same flop file. Without one, a request for a flop throws.
    /// </summary>
    public Task<Result<ILucFileSource, ApiError>> OpenPostflopSource(Guid simInfoId, string board, BelrirelFeature? featureContext = null, CancellationToken token = default) =>
        postflop is null ? throw new NotSupportedException() : Task.FromResult<Result<ILucFileSource, ApiError>>(new MemorySource(postflop));
    public Task<Result<byte[], ApiError>> GetRiverSolveData(RiverSolveInfo riverSolveInfo, CancellationToken token = default) => throw new NotSupportedException();
    public Task<Result<ILucFileSource, ApiError>> SubmitRecalcAndOpenSource(Belrirel.Api.Contracts.Sims.RecalcRequest request, Action<float>? onProgress = null, CancellationToken token = default) => throw new NotSupportedException();
}

public class DrillGameTests
{
    /// <summary>
    /// Heads-up LUC preflop sim, stacks 1000, blinds 5/10: SB always raises to 30 (EV 20 chips)
    /// and never folds (EV 0); BB then calls.
    /// </summary>
    internal static byte[] PreflopSim() => HeadsUpPreflopLuc.Build(raiseFrequency: 1, raiseEv: 20, otherEv: 0);

    [Fact]
    public async Task HeroIsAskedAtTheSimNodeAndRightAndWrongAnswersAreScored()
    {
        // The action colours come from the user's settings, which the program loads at start.
        UserConfig.Settings = new UserSettings();
        // The same id goes into the sim's PreflopSimInfo and into CloudSims; if they differ,
        // OpenPreflopSource returns the error.
        var preflopId = Guid.NewGuid();
        var sim = new PokerSim
        {
            Id = Guid.NewGuid(), TableSize = 2, StartingStacksInBb = [100], StorageLocation = StorageLocation.Cloud,
            PreflopSimInfo = new PreflopSimInfo
            {
                Id = preflopId, StorageLocation = StorageLocation.Cloud, FileType = SimFileType.LucPre,
                TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100],
            },
        };
        var configuration = new DrillGameConfiguration
        {
            PokerSim = sim, PokerSimId = sim.Id, HeroPosition = AbsolutePosition.SB, SolverOptions = new BelrirelSolverOptions(),
        };
        using var game = new DrillGame(DrillType.Normal, configuration,
            new SimManagerFactory(new CloudSims(preflopId, PreflopSim())), NullLogger.Instance,
            RngMode.HigherIsAggressive, Guid.NewGuid());
        game.SetAgent(AbsolutePosition.SB, new InteractiveDrillAgent());
        game.SetAgent(AbsolutePosition.BB, new OpponentDrillAgent(new OpponentDrillBehavior()));

        await game.StartGame(default);
        var ask = Assert.IsType<DrillStep.AgentToAct>(await game.StepAsync(default));
        // The first step is the hero's own decision at the root preflop node, before the opponent
        // agent acts.
        Assert.Equal((AbsolutePosition.SB, "r:0"), (ask.Position, ask.State.NodeId));
        Assert.Equal(2, game.GetHeroHand().Count(card => card != "Xx"));
        // This assumes the sim lists fold before raise.
        var (fold, raise) = (ask.Context.Options[0], ask.Context.Options[1]);

        // The sim raises at frequency 1, so choosing the raise matches the strategy fully and
        // loses no EV.
        var right = await game.EvaluateHeroDecisionAsync(raise, 50, ask.RngMode, TimeSpan.Zero, default);
        Assert.Equal(1m, right.Accuracy);
        Assert.Equal(0m, right.EvBbDiff);
        Assert.Equal(DecisionRating.Best, right.DecisionRating);

        var wrong = await game.EvaluateHeroDecisionAsync(fold, 50, ask.RngMode, TimeSpan.Zero, default);
        Assert.Equal(0m, wrong.Accuracy);
        // Folding gives up the raise's EV of 20 chips. With a 10-chip big blind that is 20 / 10 =
        // 2 bb.
        Assert.Equal(2m, wrong.EvBbDiff);
        Assert.Equal(DecisionRating.Blunder, wrong.DecisionRating);

        // Both evaluations are recorded, so the hand's EV difference adds up to 0 + 2 = 2.
        game.RecordHeroDecision(right);
        game.RecordHeroDecision(wrong);
        // Committing the fold ends the hand on the next step, with no BB action.
        await game.CommitDecisionAsync(fold, default);
        Assert.Equal(DrillHandEndReason.HeroFolded, Assert.IsType<DrillStep.HandEnded>(await game.StepAsync(default)).Reason);
        var score = game.GetHandScoreInfo(currentStreak: 0);
        Assert.Equal(2d, score.EvDiff);
        Assert.Equal(0.2d, score.Handicap, 6);
    }
}
