using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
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
    static readonly Guid LibraryId = Guid.NewGuid(), SimId = Guid.NewGuid();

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
    /// Opens the drill window as the shell does, with the table view model from the app's services
    /// dealing from the test's sim, and runs <paramref name="play"/> on it.
    /// </summary>
    static async Task OnDrillTable(Belrirel.Ui.Data.Models.Drills.DrillSessionConfiguration? session, Func<DrillTableViewModel, TempDbFactory, Window, Task> play)
    {
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        using var db = new TempDbFactory();
        await using (var context = db.CreateDbContext())
            await context.Database.MigrateAsync();
        var preflopId = Guid.NewGuid();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        services.AddSingleton<ICloudSimService>(new CloudSims(preflopId, DrillGameTests.PreflopSim()));
        services.AddSingleton<IDbContextFactory<LocalDbContext>>(db);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        using var appScope = provider.CreateScope();

        var scope = appScope.ServiceProvider.GetRequiredService<IPresentationFactory>()
            .CreateNewPresentationScopeFor<DrillTableViewModel>();
        var view = scope.Owner!;
        var table = (DrillTableViewModel)view.DataContext!;
        var window = new DrillTableWindow { DataContext = table };
        PresentationScope.SetScope(window, scope);
        var sim = new PokerSim
        {
            Id = SimId, TableSize = 2, StartingStacksInBb = [100], StorageLocation = StorageLocation.Cloud,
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
                SimLibraryId = LibraryId, PokerSimIds = [sim.Id], PokerSims = [sim],
                HeroPosition = AbsolutePosition.SB, VillainPosition = AbsolutePosition.BB,
            },
            SessionConfiguration = session,
        });
        window.Show();
        var shown = await window.FindControl<RouteContainer>("Router")!.TryDirectNavigateTo(new DirectRouteModel(view, table), NavigationPlacement.ReplaceRoot);
        await shown.PresentedTask!;
        await play(table, db, window);
        window.Close();
    }

    /// <summary>
    /// The drill window deals a hand from the test's sim, offers the hero the sim's options at
    /// r:0, scores the answer and, when the hand ends, saves it to the local database with what
    /// the game knows of it.
    /// </summary>
    [AvaloniaFact]
    public Task DrillWindowDealsAHandScoresTheHerosAnswerAndSavesTheHand() => OnDrillTable(null, async (table, db, _) =>
    {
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
        Assert.Equal((LibraryId, SimId), (saved.SimLibraryId, saved.PokerSimId));
        Assert.Equal(0.2m, saved.HandScore!.Value, 6);
        Assert.StartsWith("BB:", Assert.Single(saved.VillainCards!));
        var decision = Assert.Single(saved.Decisions);
        Assert.Equal((DecisionRating.Best, 1.5f, 1f, table.RandomNumber),
            (decision.ActionRating, decision.PotSizeBb, decision.SolverFrequency, decision.Rng));
    });

    /// <summary>
    /// A one-hand session whose hand the hero misplays (a fold the sim never makes) and skips
    /// with "Play next hand": the end-of-session dialog comes, and the hand is counted and saved
    /// once.
    /// </summary>
    [AvaloniaFact]
    public Task MisplayedLastHandSkippedEndsTheSessionCountedOnce() => OnDrillTable(new Belrirel.Ui.Data.Models.Drills.DrillSessionConfiguration { TargetHandCount = 1 }, async (table, db, _) =>
    {
        await Until(() => table.PlayerActionOptions.Count == 2);
        table.SetHeroActionCommand.Execute(table.PlayerActionOptions.Single(o => o.ActionType == ActionType.Fold));
        await Until(() => table.IsShowing0FreqPlayError);
        table.CloseDialogAndStartNextDrillCommand.Execute(null);

        await Until(() => table.ActivePosthandDialog is { ForceSessionEnd: true });
        using var context = db.CreateDbContext();
        Assert.Equal((1, 1), (table.GamesCount, context.DrillHandHistories.Count()));
    });

    /// <summary>
    /// "Review hands" on a one-hand session's last hand opens the session's summary and deals no
    /// further hand.
    /// </summary>
    [AvaloniaFact]
    public Task ReviewHandsOnTheLastHandOpensTheSummary() => OnDrillTable(new Belrirel.Ui.Data.Models.Drills.DrillSessionConfiguration { TargetHandCount = 1 }, async (table, db, _) =>
    {
        await Until(() => table.PlayerActionOptions.Count == 2);
        table.SetHeroActionCommand.Execute(table.PlayerActionOptions.Single(o => o.ActionType == ActionType.Raise));
        await Until(() => table.ActivePosthandDialog is { ForceSessionEnd: true });
        table.ActivePosthandDialog!.ReviewHandsCommand.Execute(null);

        await Until(() => table.SessionState == DrillSessionState.ShowingSummary);
        await Task.Delay(500);
        Dispatcher.UIThread.RunJobs();
        using var context = db.CreateDbContext();
        Assert.Equal((1, 1), (table.GamesCount, context.DrillHandHistories.Count()));
    });

    /// <summary>
    /// "Play again" on a finished session's summary starts a new session: its hands are saved
    /// under a session id of their own.
    /// </summary>
    [AvaloniaFact]
    public Task PlayAgainSavesTheNextHandsUnderANewSession() => OnDrillTable(new Belrirel.Ui.Data.Models.Drills.DrillSessionConfiguration { TargetHandCount = 1 }, async (table, db, window) =>
    {
        await Until(() => table.PlayerActionOptions.Count == 2);
        table.SetHeroActionCommand.Execute(table.PlayerActionOptions.Single(o => o.ActionType == ActionType.Raise));
        await Until(() => table.ActivePosthandDialog is { ForceSessionEnd: true });
        table.ActivePosthandDialog!.ReviewHandsCommand.Execute(null);
        // The drill window's dialog layer holds the summary.
        DrillSummaryViewModel? summary = null;
        await Until(() => (summary = window.GetVisualDescendants().OfType<DialogHost>().Select(h => h.Content).OfType<DrillSummaryViewModel>().SingleOrDefault()) is not null);
        summary!.PlayAgainCommand.Execute(null);

        await Until(() => table.PlayerActionOptions.Count == 2);
        table.SetHeroActionCommand.Execute(table.PlayerActionOptions.Single(o => o.ActionType == ActionType.Raise));
        await Until(() =>
        {
            using var context = db.CreateDbContext();
            return context.DrillHandHistories.Count() == 2;
        });
        using var context = db.CreateDbContext();
        Assert.Equal(2, context.DrillHandHistories.Select(h => h.SessionId).Distinct().Count());
    });
}
