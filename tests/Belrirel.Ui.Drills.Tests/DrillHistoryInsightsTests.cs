using System.Globalization;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.PlayerInsights.Drills;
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
        // This flag is set before any services are built from the registry.
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        using var db = new TempDbFactory();
        // The schema is migrated before the history service writes to it, so the save finds its
        // tables.
        await using (var context = db.CreateDbContext())
            await context.Database.MigrateAsync();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        // This is registered after AddAppServices, so resolving the factory returns this temp
        // database rather than any earlier registration.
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
        // Runs queued UI work so the list has built its day cards before the visual tree is
        // searched.
        Dispatcher.UIThread.RunJobs();

        // The day's card on the page, opening that day's hands.
        var day = Assert.Single(viewModel.Rows);
        // Exactly one button must be bound to the day row, and it must open that day's details.
        var card = view.GetVisualDescendants().OfType<Button>().Single(b => b.DataContext == day);
        Assert.Same(viewModel.OpenDayDetailCommand, card.Command);
        Assert.Contains(card.GetVisualDescendants().OfType<TextBlock>(),
            t => t.Text == DateTime.UtcNow.ToString("MMM d, yyyy", CultureInfo.InvariantCulture));
        // The day card shows the count of hands played that day, one here.
        Assert.Contains(card.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "1");
        window.Close();
    }
}
