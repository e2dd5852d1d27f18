using System.Globalization;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.PlayerInsights.Drills;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Drills.Tests;

public class DrillHistoryInsightsTests
{
    [AvaloniaFact]
    public async Task HistoryPageListsTheDayOfAPlayedDrillHand()
    {
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        using var db = new TempDbFactory();
        await using (var context = db.CreateDbContext())
            await context.Database.MigrateAsync();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        services.AddSingleton<IDbContextFactory<LocalDbContext>>(db);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        // One hand played today, stored where the drill table stores it.
        await provider.GetRequiredService<IDrillHistoryLocalService>().SaveHandAsync(new DrillHandHistory
        {
            Id = Guid.NewGuid(), DrillType = DrillType.Normal, HeroCards = ["Ah", "Kd"], PlayedAt = DateTime.UtcNow,
        });

        await using var scope = provider.CreateAsyncScope();
        var viewModel = scope.ServiceProvider.GetRequiredService<DrillHistoryInsightsViewModel>();
        var view = scope.ServiceProvider.GetRequiredService<IPresentationFactory>().CreateViewFor(viewModel);
        view.DataContext = viewModel;
        var window = new Window { Width = 1100, Height = 800, Content = view };
        window.Show();
        await viewModel.OnRoutePresenting(true);
        Dispatcher.UIThread.RunJobs();

        // The day's card on the page, opening that day's hands.
        var day = Assert.Single(viewModel.Rows);
        var card = view.GetVisualDescendants().OfType<Button>().Single(b => b.DataContext == day);
        Assert.Same(viewModel.OpenDayDetailCommand, card.Command);
        Assert.Contains(card.GetVisualDescendants().OfType<TextBlock>(),
            t => t.Text == DateTime.UtcNow.ToString("MMM d, yyyy", CultureInfo.InvariantCulture));
        Assert.Contains(card.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "1");
        window.Close();
    }

    [AvaloniaFact]
    public async Task AnOlderReloadThatAnswersLastDoesNotOverwriteTheRowsOfTheNewerOne()
    {
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        using var db = new TempDbFactory();
        await using (var context = db.CreateDbContext())
            await context.Database.MigrateAsync();
        var insights = new HeldDrillInsights();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        services.AddSingleton<IDbContextFactory<LocalDbContext>>(db);
        services.AddSingleton<IDrillInsightsService>(insights);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        await using var scope = provider.CreateAsyncScope();
        var viewModel = scope.ServiceProvider.GetRequiredService<DrillHistoryInsightsViewModel>();

        // The page's load waits for its days; a cloud sync that brought a hand then reloads.
        var presenting = viewModel.OnRoutePresenting(true).AsTask();
        for (var i = 0; i < 500 && insights.Days.Count < 1; i++)
            await Task.Delay(10);
        WeakReferenceMessenger.Default.Send(new CloudSyncCompletedMessage(true, false));
        for (var i = 0; i < 500 && insights.Days.Count < 2; i++)
            await Task.Delay(10);
        Assert.Equal(2, insights.Days.Count);

        // The newer reload answers first, the older one (from before the sync) last.
        insights.Days[1].SetResult(new([new(DateOnly.FromDateTime(DateTime.UtcNow), 1, 1, 0)], false));
        Dispatcher.UIThread.RunJobs();
        insights.Days[0].SetResult(new([], false));
        await presenting;
        Dispatcher.UIThread.RunJobs();

        Assert.Single(viewModel.Rows);
        Assert.True(viewModel.HasRows);
    }
}

/// <summary>Answers the summary at once and holds each day-list request until the test answers it.</summary>
sealed class HeldDrillInsights : IDrillInsightsService
{
    public List<TaskCompletionSource<DrillDailyActivities>> Days { get; } = [];

    public Task<DrillInsightsPerformanceSummary> GetPerformanceSummaryAsync(DateOnly start, DateOnly end,
        (DateOnly Start, DateOnly End)? previous, CancellationToken token = default) =>
        Task.FromResult(new DrillInsightsPerformanceSummary());

    public Task<DrillDailyActivities> GetDailyStatsAsync(DateOnly start, DateOnly end, int limit, CancellationToken token = default)
    {
        Days.Add(new TaskCompletionSource<DrillDailyActivities>());
        return Days[^1].Task;
    }

    public Task<DrillInsightsRangeSummary> GetDrillSummaryAsync(DateOnly start, DateOnly end, CancellationToken token = default) =>
        throw new NotSupportedException();
    public Task<IReadOnlyList<DrillDayBestPlays>> GetBestPlaysByDayAsync(DateOnly start, DateOnly end, CancellationToken token = default) =>
        throw new NotSupportedException();
    public Task<DrillPerformanceTrend> GetPerformanceTrendAsync(DateOnly start, DateOnly end, CancellationToken token = default) =>
        throw new NotSupportedException();
    public Task<DrillInsightsDayDetail> GetDayDetailAsync(DateOnly date, CancellationToken token = default) =>
        throw new NotSupportedException();
}
