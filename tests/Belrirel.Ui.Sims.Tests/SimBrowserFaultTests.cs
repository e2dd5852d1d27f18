using Avalonia.Headless.XUnit;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Core.Solving;
using Belrirel.Results;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.SimBrowser;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Sims.Tests;

/// <summary>The sim browser on the stand-in server's heads-up sim: its preflop file and the Kh7d2c flop after the SB raise is called.</summary>
public class SimBrowserFaultTests
{
    sealed class MemorySource(byte[] data) : ILucFileSource
    {
        public Task<long> GetLengthAsync(CancellationToken token = default) => Task.FromResult((long)data.Length);
        public Task<byte[]> ReadRangeAsync(long start, long endExclusive, CancellationToken token = default) => Task.FromResult(data[(int)start..(int)endExclusive]);
    }

    sealed class CloudSims(SimLibrary library) : ICloudSimService
    {
        public Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default) => Task.FromResult<Result<SimLibrary[], ApiError>>(new[] { library });
        public Task<Result<ILucFileSource, ApiError>> OpenPreflopSource(Guid preflopSimInfoId, CancellationToken token = default) => Task.FromResult<Result<ILucFileSource, ApiError>>(new MemorySource(SimFile("preflop/hu-100bb.luc")));
        public Task<Result<ILucFileSource, ApiError>> OpenPostflopSource(Guid simInfoId, string board, BelrirelFeature? featureContext = null, CancellationToken token = default) => Task.FromResult<Result<ILucFileSource, ApiError>>(new MemorySource(SimFile("postflop/hu-srp/Kh7d2c.luc")));
        public Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<byte[], ApiError>> GetRiverSolveData(RiverSolveInfo riverSolveInfo, CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<ILucFileSource, ApiError>> SubmitRecalcAndOpenSource(Belrirel.Api.Contracts.Sims.RecalcRequest request, Action<float>? onProgress = null, CancellationToken token = default) => throw new NotSupportedException();
    }

    static byte[] SimFile(string path)
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Belrirel.sln")))
            dir = dir.Parent!;
        return File.ReadAllBytes(Path.Combine(dir.FullName, "stubs/Belrirel.Api.Server/data/sims", path));
    }

    static async Task<(SimBrowserViewModel Browser, AsyncServiceScope Scope)> OpenBrowser()
    {
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        var library = new SimLibrary { Id = Guid.NewGuid(), Name = "HU", GameFormatName = "Cash", TableSize = 2 };
        var sim = new PokerSim
        {
            Id = Guid.NewGuid(), SimLibraryId = library.Id, TableSize = 2, StartingStacksInBb = [100, 100], StorageLocation = StorageLocation.Cloud,
            PreflopSimInfo = new PreflopSimInfo { Id = Guid.NewGuid(), StorageLocation = StorageLocation.Cloud, FileType = SimFileType.LucPre, TableSize = 2, SmallBlind = 0.5f, BigBlind = 1, StartingStacksInBb = [100, 100] },
        };
        sim.PostflopSimInfos.Add(new PostflopSimInfo
        {
            Id = Guid.NewGuid(), PokerSimId = sim.Id, StorageLocation = StorageLocation.Cloud, Path = "postflop/hu-srp", FileType = SimFileType.LucPost, TableSize = 2,
            SmallBlind = 0.5f, BigBlind = 1, StartingStacksInBb = [100, 100], PreflopLine = "r:0:b25:c", Position1 = AbsolutePosition.BB, Position2 = AbsolutePosition.SB,
        });
        library.PokerSims.Add(sim);
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        services.AddScoped<ICloudSimService>(_ => new CloudSims(library));
        var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        var scope = provider.CreateAsyncScope();
        var browser = scope.ServiceProvider.GetRequiredService<SimBrowserViewModel>();
        await browser.Initialize(null, null, null, sim.Id);
        return (browser, scope);
    }

    [AvaloniaFact]
    public async Task After_an_action_the_table_shows_both_players_still_in_the_hand()
    {
        var (browser, scope) = await OpenBrowser();
        await using var _ = scope;

        await ((IAsyncRelayCommand<string>)browser.Navigation.NodeSelectedCommand!).ExecuteAsync("r:0:b25");

        Assert.Equal("r:0:b25", browser.CurrentNodeId);
        var seats = browser.PokerTableModel.Players.Where(p => p.WasDealtIn).ToList();
        Assert.Equal(2, seats.Count);
        Assert.All(seats, seat => Assert.False(seat.HasFolded));
    }

    [AvaloniaFact]
    public async Task Dealing_the_flop_fills_the_node_strips_flop_column()
    {
        var (browser, scope) = await OpenBrowser();
        await using var _ = scope;

        // The board dialog's standard choice goes to the dealt flop's root.
        Assert.True(await browser.GoToNode("r:0:b25:c:Kh7d2c"));

        Assert.Equal("r:0:b25:c:Kh7d2c", browser.Navigation.FlopNodes.First().NodeId);
        Assert.True(browser.Navigation.FlopNodes.Count > 1);
        Assert.Equal(3, browser.Navigation.FlopCards.Count);
        Assert.Equal(["Kh", "7d", "2c"], browser.PokerTableModel.Board);
    }
}
