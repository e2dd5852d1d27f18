using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Belrirel.AvaloniaControls;
using DrillHandHistory = Belrirel.Api.Contracts.Drills.Models.DrillHandHistory;
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Solving;
using Belrirel.Ui.Features.Shared.Services;
using Avalonia.Controls;
using Belrirel.Core.Scoring;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.Ui.Drills.Tests;

public class DrillTableTests
{
    static async Task Until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(20);
        }
        Assert.True(done());
    }

    /// <summary>
    /// The drill window as the shell opens it: the table view model from the app's services deals
    /// a hand from the test's sim, offers the hero the sim's options at r:0, scores the answer and,
    /// when the hand ends, saves it to the local database with what the game knows of it.
    /// </summary>
    [AvaloniaFact]
    public async Task DrillWindowDealsAHandScoresTheHerosAnswerAndSavesTheHand()
    {
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        using var db = new TempDbFactory();
        await using (var context = db.CreateDbContext())
            await context.Database.MigrateAsync();
        var (preflopId, libraryId) = (Guid.NewGuid(), Guid.NewGuid());
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        services.AddSingleton<ICloudSimService>(new CloudSims(preflopId, DrillGameTests.PreflopSim()));
        services.AddSingleton<IDbContextFactory<LocalDbContext>>(db);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        using var services2 = provider.CreateScope();

        var scope = services2.ServiceProvider.GetRequiredService<IPresentationFactory>()
            .CreateNewPresentationScopeFor<DrillTableViewModel>();
        var view = scope.Owner!;
        var table = (DrillTableViewModel)view.DataContext!;
        var window = new DrillTableWindow { DataContext = table };
        PresentationScope.SetScope(window, scope);
        var sim = new PokerSim
        {
            Id = Guid.NewGuid(), TableSize = 2, StartingStacksInBb = [100], StorageLocation = StorageLocation.Cloud,
            PreflopSimInfo = new PreflopSimInfo
            {
                Id = preflopId, StorageLocation = StorageLocation.Cloud, FileType = SimFileType.LucPre,
                TableSize = 2, SmallBlind = 5, BigBlind = 10, StartingStacksInBb = [100],
            },
        };
        await table.Rehydrate(new DrillTableRouteState
        {
            DrillType = DrillType.Normal,
            Configuration = new Belrirel.Ui.Data.Models.Drills.DrillConfiguration
            {
                SimLibraryId = libraryId, PokerSimIds = [sim.Id], PokerSims = [sim],
                HeroPosition = AbsolutePosition.SB, VillainPosition = AbsolutePosition.BB,
            },
        });
        window.Show();
        var shown = await window.FindControl<RouteContainer>("Router")!.TryDirectNavigateTo(new DirectRouteModel(view, table), NavigationPlacement.ReplaceRoot);
        await shown.PresentedTask!;

        await Until(() => table.PlayerActionOptions.Count == 2);
        Assert.Equal(2, table.PokerTable.Players.Single(p => p.AbsolutePosition == AbsolutePosition.SB).Cards.Count);
        var raise = table.PlayerActionOptions.Single(o => o.ActionType == ActionType.Raise);
        table.SetHeroActionCommand.Execute(raise);

        await Until(() => table.LastActionResult is not null);
        Assert.Equal(DecisionRating.Best, table.LastActionResult!.DecisionRating);
        Assert.Equal(0m, table.LastActionResult.EvDiff);

        // The sim has no flop, so the hand ends after BB's call and goes to the local database.
        DrillHandHistory? saved = null;
        await Until(() =>
        {
            using var context = db.CreateDbContext();
            return (saved = context.DrillHandHistories.Include(h => h.Decisions).SingleOrDefault()) is not null;
        });
        Assert.NotNull(saved!.SessionId);
        Assert.Equal((libraryId, sim.Id), (saved.SimLibraryId, saved.PokerSimId));
        Assert.Equal(0.2m, saved.HandScore!.Value, 6);
        Assert.StartsWith("BB:", Assert.Single(saved.VillainCards!));
        var decision = Assert.Single(saved.Decisions);
        Assert.Equal((DecisionRating.Best, 1.5f, 1f, table.RandomNumber),
            (decision.ActionRating, decision.PotSizeBb, decision.SolverFrequency, decision.Rng));
        window.Close();
    }
}
