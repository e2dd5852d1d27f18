using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills.CustomDrills;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using System.ComponentModel;

namespace Belrirel.Ui.Drills.Tests;

/// <summary>The user names the drill in the save dialog and confirms it; alerts fail the test.</summary>
sealed class SavingUser : IInteractionService
{
    /// <summary>
    /// Only the save dialog is expected; any other mediator fails the cast.
    /// </summary>
    public async Task<TResult> RequestAsync<TResult>(IRequestMediator<TResult> mediator, bool fill = false)
    {
        var save = (SaveCustomDrillViewModel)(object)mediator;
        save.DrillConfigName = "My drill";
        // The dialog's own save runs, so the drill reaches the database as it would when a user
        // confirms.
        await save.SaveDrillCommand.ExecuteAsync(null);
        return (TResult)(object)save.RequestResult;
    }

    /// <summary>
    /// Alerts throw with their message, so a failing save shows its reason in the test failure.
    /// </summary>
    public Task AlertAsync(string title, string message, bool isError = default, RequestPriority priority = default) => throw new Exception(message);
    public Task<PromptResult> PromptAsync(PromptChoice choices, string title, string? message = default, RequestPriority priority = default) => throw new NotSupportedException();
    public Task<TResult> RequestAsync<TResult>(IRequestMediator<TResult> mediator, DialogPlacements placements) => throw new NotSupportedException();
    public TMediator CreateRequestMediator<TMediator>() where TMediator : class, IRequestMediator, INotifyPropertyChanged => throw new NotSupportedException();
    /// <summary>
    /// Notifications are accepted and dropped.
    /// </summary>
    public bool PushNotification(Notification notification, NotificationTarget target = default) => true;
    public Task<TViewModel> ShowWindowFor<TViewModel>(Func<TViewModel, Task>? configure = null) where TViewModel : class, INotifyPropertyChanged => throw new NotSupportedException();
    public Task<TViewModel> ShowRoutedWindowFor<TViewModel>(Func<TViewModel, Task>? configure = null) where TViewModel : class, INotifyPropertyChanged => throw new NotSupportedException();
}

public class CustomDrillBuilderTests
{
    /// <summary>
    /// The builder from the app's services: a pack is picked, its default drill is saved through
    /// the save dialog into LocalDbContext and uploaded by the configuration sync service.
    /// </summary>
    [AvaloniaFact]
    public async Task ConfiguredDrillIsSavedAndUploaded()
    {
        // Both are static and shared between tests, so they are set before any services are built.
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        using var db = new TempDbFactory();
        // The schema is migrated before the app touches the database.
        await using (var context = db.CreateDbContext())
            await context.Database.MigrateAsync();
        var preflopId = Guid.NewGuid();
        var cloud = new UploadOnlyCloud();
        var services = new ServiceCollection();
        // The app's own registrations come first. The AddSingleton calls after them win, because
        // the provider resolves the last registration of a service.
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        services.AddSingleton<ICloudSimService>(new CloudSims(preflopId, DrillGameTests.PreflopSim()));
        services.AddSingleton<IDbContextFactory<LocalDbContext>>(db);
        services.AddSingleton<IInteractionService>(new SavingUser());
        services.AddSingleton<ICloudDrillConfigurationService>(cloud);
        services.AddSingleton<ICloudSyncGate>(cloud);
        // One UploadOnlyCloud acts as cloud service, sync gate and signed-in user.
        services.AddSingleton<ICurrentUserIdProvider>(cloud);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        // CloudSims serves the preflop file under preflopId, so the Ids must match.
        var sim = new PokerSim
        {
            Id = Guid.NewGuid(), TableSize = 2, StartingStacksInBb = [100], StorageLocation = StorageLocation.Cloud,
            PreflopSimInfo = new PreflopSimInfo
            {
                Id = preflopId, StorageLocation = StorageLocation.Cloud, FileType = SimFileType.LucPre,
                TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100],
            },
        };
        var library = new SimLibrary { Id = Guid.NewGuid(), Name = "HU", GameFormatName = "Cash", TableSize = 2, PokerSims = [sim] };
        var builder = provider.GetRequiredService<CustomDrillsViewModel>();

        await builder.SelectPackAsync(library, null);
        // Loading goes on through the dispatcher after SelectPackAsync. The UI thread is pumped
        // for up to 250 × 20 ms, about 5 s, until Save becomes enabled.
        for (int i = 0; i < 250 && !builder.SaveDrillCommand.CanExecute(null); i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(20);
        }
        await builder.SaveDrillCommand.ExecuteAsync(null);

        await using var check = db.CreateDbContext();
        var stored = await check.DrillConfigs.SingleAsync();
        // The name comes from SavingUser; the library and sim come from the picked pack.
        Assert.Equal(("My drill", library.Id, sim.Id), (stored.Name, stored.SimLibraryId, stored.PokerSimIds.Single()));
        // The upload carries the local Id as ClientConfigId, and the row is marked synced
        // afterwards.
        Assert.Equal(stored.Id, Assert.Single(cloud.Created).ClientConfigId);
        Assert.True(stored.IsSynced);
    }

    /// <summary>
    /// Edit loads a saved postflop drill on a named line into the builder: it reopens as that
    /// line (not as a custom action tree), so Update keeps the node it was saved with.
    /// </summary>
    [AvaloniaFact]
    public async Task SavedNamedLineDrillReopensAsItsLine()
    {
        UserConfig.Settings = new UserSettings();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        var sim = new PokerSim
        {
            Id = Guid.NewGuid(), TableSize = 2, StartingStacksInBb = [100], StorageLocation = StorageLocation.Cloud,
            PreflopSimInfo = new PreflopSimInfo { StorageLocation = StorageLocation.Cloud, TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100] },
            PostflopSimInfos = [new PostflopSimInfo { StorageLocation = StorageLocation.Cloud, TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100], PreflopLine = "r:0:b25:c" }],
        };
        var library = new SimLibrary { Id = Guid.NewGuid(), Name = "HU", GameFormatName = "Cash", TableSize = 2, PokerSims = [sim] };
        var saved = new DrillConfiguration
        {
            PreflopOrPostflop = PreflopOrPostflop.Postflop, SimLibraryId = library.Id, PokerSimIds = [sim.Id],
            ForcedNodeId = "r:0:b25:c:FLOP", HeroPosition = AbsolutePosition.BB, VillainPosition = AbsolutePosition.SB,
        };
        var builder = provider.GetRequiredService<CustomDrillsViewModel>();

        // Passing a saved configuration takes the Edit path.
        await builder.SelectPackAsync(library, saved);

        // ForcedNodeId r:0:b25:c:FLOP sits on the postflop line r:0:b25:c, so the builder picks
        // SRP rather than Custom.
        Assert.Equal(("SRP", "r:0:b25:c:FLOP"), (builder.Setup!.SelectedStartingAction, builder.Setup.GetStartingNodeId().Value));
    }

    /// <summary>
    /// A Custom postflop line picked in the action tree on the stand-in's sim files (SB raises,
    /// BB calls, BB shoves the flop) reaches the flop and is the drill's node; Edit replays it
    /// to the same node.
    /// </summary>
    [AvaloniaFact]
    public async Task CustomLineReachesTheFlopAndReopensOnIt()
    {
        UserConfig.Settings = new UserSettings();
        var preflopId = Guid.NewGuid();
        var sims = new DirectoryInfo(AppContext.BaseDirectory);
        // The walk goes up from the test output folder to the solution root to reach the sim
        // files.
        while (!File.Exists(Path.Combine(sims.FullName, "Belrirel.sln")))
            sims = sims.Parent!;
        var file = (string path) => File.ReadAllBytes(Path.Combine(sims.FullName, "stubs/Belrirel.Api.Server/data/sims", path));
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        // CloudSims serves the preflop file and one flop file.
        services.AddSingleton<ICloudSimService>(new CloudSims(preflopId, file("preflop/hu-100bb.luc"), file("postflop/hu-srp/Kh7d2c.luc")));
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        var sim = new PokerSim
        {
            Id = Guid.NewGuid(), TableSize = 2, StartingStacksInBb = [100], StorageLocation = StorageLocation.Cloud,
            PreflopSimInfo = new PreflopSimInfo { Id = preflopId, StorageLocation = StorageLocation.Cloud, FileType = SimFileType.LucPre, TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100] },
            PostflopSimInfos = [new PostflopSimInfo { Id = Guid.NewGuid(), StorageLocation = StorageLocation.Cloud, FileType = SimFileType.LucPost, TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100], PreflopLine = "r:0:b25:c", Position1 = AbsolutePosition.BB, Position2 = AbsolutePosition.SB }],
        };
        var library = new SimLibrary { Id = Guid.NewGuid(), Name = "HU", GameFormatName = "Cash", TableSize = 2, PokerSims = [sim] };
        var builder = provider.GetRequiredService<CustomDrillsViewModel>();
        // Tree nodes load on the dispatcher. Each poll pumps it, for up to 250 × 20 ms, until a
        // child whose id ends as given appears. IsType fails when none does.
        async Task Pick(string nodeIdEnd)
        {
            var nav = builder.Setup!.Navigation;
            ChildNodeDisplay? child = null;
            for (int i = 0; i < 250 && child is null; i++, await Task.Delay(20))
            {
                Dispatcher.UIThread.RunJobs();
                child = nav.PreflopParentDisplayNodes.Concat(nav.FlopParentDisplayNodes).SelectMany(p => p.Children).FirstOrDefault(c => c.NodeId.EndsWith(nodeIdEnd));
            }
            nav.SelectChildNodeCommand.Execute(Assert.IsType<ChildNodeDisplay>(child));
        }

        await builder.SelectPackAsync(library, null);
        // The street is set to Postflop before Custom is chosen, so the tree can be followed onto
        // the flop.
        builder.Setup!.SelectedStartingStreet = PreflopOrPostflop.Postflop;
        builder.Setup.SelectedStartingAction = "Custom";
        await Pick("r:0:b25");
        await Pick("r:0:b25:c");
        // The flop action is matched by its suffix only.
        await Pick(":b975");
        Assert.Equal("r:0:b25:c:FLOP:b975", builder.Setup.GetStartingNodeId().Value);

        // The drill's own configuration is fed back through Edit, and the replay must land on the
        // same node.
        await builder.SelectPackAsync(library, builder.Setup.CreateDrillConfig());
        Assert.Equal("r:0:b25:c:FLOP:b975", builder.Setup.GetStartingNodeId().Value);
    }

    /// <summary>
    /// The builder's flop filter reads a rank typed with a trailing space as that rank, as its
    /// validation does, and saves it trimmed.
    /// </summary>
    [AvaloniaFact]
    public async Task FlopFilterCountsATrailingSpaceRankAsTheRank()
    {
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        var filter = provider.GetRequiredService<FlopFilterViewModel>();
        // Of the two flops, only Kh7d2c has a king as its top card.
        filter.SetFilters(new FlopFilterOptions(), new Dictionary<string, double> { ["Kh7d2c"] = 1, ["As5d3c"] = 1 });

        // The trailing space must be dropped for validation and for counting alike.
        filter.TopCardFilter = "K ";

        Assert.True(filter.SaveConfigCommand.CanExecute(null));
        Assert.Equal(1, filter.PotentialFlopCount);
        filter.SaveConfigCommand.Execute(null);
        // The saved filter holds K without the space, and the count follows it.
        Assert.Equal(("K", 1), (filter.FlopFilter.TopCard, filter.FlopCount));
    }
}
