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
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.UserConfiguration;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.UniversalSolver;
using System.ComponentModel;
using System.Net;
using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.Ui.Sims.Tests;

public class SimBrowserTests
{
    /// <summary>
    /// Serves byte ranges from memory with an exclusive end. Offsets are cast to int, and a range
    /// past the end throws.
    /// </summary>
    sealed class MemorySource(byte[] data) : ILucFileSource
    {
        public Task<long> GetLengthAsync(CancellationToken token = default) => Task.FromResult((long)data.Length);
        /// <summary>
        /// Each read returns a new copy of the requested slice.
        /// </summary>
        public Task<byte[]> ReadRangeAsync(long start, long endExclusive, CancellationToken token = default) => Task.FromResult(data[(int)start..(int)endExclusive]);
    }

    /// <summary>The cloud's sims: one library holding one sim with a preflop file and, where given, a flop's postflop file.</summary>
    sealed class CloudSims(SimLibrary library, byte[] file, byte[]? postflop = null, ApiError? postflopRefusal = null) : ICloudSimService
    {
        public Task<Result<SimLibrary[], ApiError>> GetSimLibraries(CancellationToken token = default) => Task.FromResult<Result<SimLibrary[], ApiError>>(new[] { library });
        public Task<Result<ILucFileSource, ApiError>> OpenPreflopSource(Guid preflopSimInfoId, CancellationToken token = default) => Task.FromResult<Result<ILucFileSource, ApiError>>(new MemorySource(file));
        public Task<Result<SimLibrary[], ApiError>> GetLeaderboardSimLibraries(CancellationToken token = default) => throw new NotSupportedException();
        /// <summary>
        /// A refusal, when given, wins over the file. With neither, opening a flop throws, so tests
        /// that never deal a flop leave both null.
        /// </summary>
        public Task<Result<ILucFileSource, ApiError>> OpenPostflopSource(Guid simInfoId, string board, BelrirelFeature? featureContext = null, CancellationToken token = default) => postflopRefusal is not null ? Task.FromResult<Result<ILucFileSource, ApiError>>(postflopRefusal) : postflop is null ? throw new NotSupportedException() : Task.FromResult<Result<ILucFileSource, ApiError>>(new MemorySource(postflop));
        public Task<Result<byte[], ApiError>> GetRiverSolveData(RiverSolveInfo riverSolveInfo, CancellationToken token = default) => throw new NotSupportedException();
        public Task<Result<ILucFileSource, ApiError>> SubmitRecalcAndOpenSource(Belrirel.Api.Contracts.Sims.RecalcRequest request, Action<float>? onProgress = null, CancellationToken token = default) => throw new NotSupportedException();
    }

    /// <summary>Heads-up LUC preflop sim, blinds 5/10: SB raises to 30 a quarter of the time, else folds; BB then calls.</summary>
    static byte[] PreflopSim() => HeadsUpPreflopLuc.Build(raiseFrequency: 0.25f, raiseEv: 0, otherEv: 0);

    [AvaloniaFact]
    public async Task Root_shows_its_actions_with_frequencies_and_selecting_one_moves_to_its_child()
    {
        // Set before the services are built, so the test starts from default settings.
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        var library = new SimLibrary { Id = Guid.NewGuid(), Name = "HU", GameFormatName = "Cash", TableSize = 2 };
        var sim = new PokerSim
        {
            Id = Guid.NewGuid(), SimLibraryId = library.Id, TableSize = 2, StartingStacksInBb = [100], StorageLocation = StorageLocation.Cloud,
            PreflopSimInfo = new PreflopSimInfo { Id = Guid.NewGuid(), StorageLocation = StorageLocation.Cloud, FileType = SimFileType.LucPre, TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100] },
        };
        library.PokerSims.Add(sim);
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        // Registered after AddAppServices, so this stub is the cloud sim service that gets
        // resolved.
        services.AddScoped<ICloudSimService>(_ => new CloudSims(library, PreflopSim()));
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        await using var scope = provider.CreateAsyncScope();
        var browser = scope.ServiceProvider.GetRequiredService<SimBrowserViewModel>();

        await browser.Initialize(null, null, null, sim.Id);

        // "r:0" is the root, where the SB chooses between folding and raising.
        Assert.Equal("r:0", browser.CurrentNodeId);
        var strategy = browser.RangeDisplay.BaseStrategy;
        Assert.Equal([ActionType.Fold, ActionType.Raise], strategy.Select(o => o.PlayerAction.Type));
        // The raise frequency is 0.25 for every combo, exactly as PreflopSim builds it.
        Assert.Equal(0.25f, strategy[1].ComboFrequencies.Values.Distinct().Single());

        // The command is typed as a general command, and the cast lets the test await the move.
        await ((IAsyncRelayCommand<string>)browser.Navigation.NodeSelectedCommand!).ExecuteAsync("r:0:b30");

        Assert.Equal("r:0:b30", browser.CurrentNodeId);
        // After the raise to 30 the BB only calls, as the sim was built.
        Assert.Equal([ActionType.Call], browser.RangeDisplay.BaseStrategy.Select(o => o.PlayerAction.Type));
    }

    // The sim browser on the stand-in server's heads-up sim: its preflop file and the Kh7d2c flop after the SB raise is called.
    static byte[] SimFile(string path)
    {
        // Walks up from the test output folder to the one holding Belrirel.sln. If none is found,
        // dir ends up null and the next lookup throws.
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Belrirel.sln")))
            dir = dir.Parent!;
        return File.ReadAllBytes(Path.Combine(dir.FullName, "stubs/Belrirel.Api.Server/data/sims", path));
    }

    /// <summary>The user's dialogs: alerts are noted and dismissed.</summary>
    sealed class AlertsSeen : IInteractionService
    {
        public List<string> Alerts { get; } = [];
        /// <summary>
        /// Alerts are recorded and complete at once. The other dialogs throw, so a test that opens
        /// one fails.
        /// </summary>
        public Task AlertAsync(string title, string message, bool isError = default, RequestPriority priority = default) { Alerts.Add(message); return Task.CompletedTask; }
        public Task<PromptResult> PromptAsync(PromptChoice choices, string title, string? message = default, RequestPriority priority = default) => throw new NotSupportedException();
        public Task<TResult> RequestAsync<TResult>(IRequestMediator<TResult> mediator, bool fill = false) => throw new NotSupportedException();
        public Task<TResult> RequestAsync<TResult>(IRequestMediator<TResult> mediator, DialogPlacements placements) => throw new NotSupportedException();
        public TMediator CreateRequestMediator<TMediator>() where TMediator : class, IRequestMediator, INotifyPropertyChanged => throw new NotSupportedException();
        /// <summary>
        /// Notifications are accepted and dropped.
        /// </summary>
        public bool PushNotification(Notification notification, NotificationTarget target = default) => true;
        public Task<TViewModel> ShowWindowFor<TViewModel>(Func<TViewModel, Task>? configure = null) where TViewModel : class, INotifyPropertyChanged => throw new NotSupportedException();
        public Task<TViewModel> ShowRoutedWindowFor<TViewModel>(Func<TViewModel, Task>? configure = null) where TViewModel : class, INotifyPropertyChanged => throw new NotSupportedException();
    }

    /// <summary>
    /// The caller owns the returned scope and must dispose it. The view model lives in that scope.
    /// </summary>
    static async Task<(SimBrowserViewModel Browser, AsyncServiceScope Scope)> OpenBrowser(ApiError? postflopRefusal = null, IInteractionService? interaction = null)
    {
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        var library = new SimLibrary { Id = Guid.NewGuid(), Name = "HU", GameFormatName = "Cash", TableSize = 2 };
        var sim = new PokerSim
        {
            Id = Guid.NewGuid(), SimLibraryId = library.Id, TableSize = 2, StartingStacksInBb = [100, 100], StorageLocation = StorageLocation.Cloud,
            PreflopSimInfo = new PreflopSimInfo { Id = Guid.NewGuid(), StorageLocation = StorageLocation.Cloud, FileType = SimFileType.LucPre, TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100, 100] },
        };
        // PreflopLine "r:0:b25:c" ties this flop sim to the line where the SB raises to 25 and the
        // BB calls.
        sim.PostflopSimInfos.Add(new PostflopSimInfo
        {
            Id = Guid.NewGuid(), PokerSimId = sim.Id, StorageLocation = StorageLocation.Cloud, Path = "postflop/hu-srp", FileType = SimFileType.LucPost, TableSize = 2,
            SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100, 100], PreflopLine = "r:0:b25:c", Position1 = AbsolutePosition.BB, Position2 = AbsolutePosition.SB,
        });
        library.PokerSims.Add(sim);
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        // Both files come from the stub server's data folder. A refusal, when given, replaces the
        // Kh7d2c file.
        services.AddScoped<ICloudSimService>(_ => new CloudSims(library, SimFile("preflop/hu-100bb.luc"), SimFile("postflop/hu-srp/Kh7d2c.luc"), postflopRefusal));
        // Registered only when given, so otherwise the app's own interaction service answers.
        if (interaction is not null)
            services.AddSingleton(interaction);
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
        // Seats that were not dealt in are left out of the count.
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
        // The flop root comes first in the strip, with at least one node after it.
        Assert.True(browser.Navigation.FlopNodes.Count > 1);
        Assert.Equal(3, browser.Navigation.FlopCards.Count);
        Assert.Equal(["Kh", "7d", "2c"], browser.PokerTableModel.Board);
    }

    [AvaloniaFact]
    public async Task A_flop_the_server_refuses_is_not_shown_and_its_error_is()
    {
        var user = new AlertsSeen();
        var (browser, scope) = await OpenBrowser(new ApiError(ApiErrorKind.NotFound, "Server returned 404 (NotFound)", HttpStatusCode.NotFound), user);
        await using var _ = scope;

        Assert.False(await browser.GoToNode("r:0:b25:c:Kh7d2c"));

        // The server's message reaches the user once, word for word.
        Assert.Equal(["Server returned 404 (NotFound)"], user.Alerts);
        // Nothing of the refused flop is shown: the board stays empty.
        Assert.Empty(browser.PokerTableModel.Board);
    }
}
