using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Belrirel.Api.Contracts.Teltetec.Models;
using CommunityToolkit.Mvvm.DependencyInjection;
using Belrirel.Api.Server;
using Belrirel.AvaloniaControls;
using Belrirel.Ui;
using Belrirel.Ui.Features.PlayerInsights.Teltetec;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Quiz.Tests;

public class TeltetecHistoryInsightsTests
{
    [AvaloniaFact]
    public async Task HistoryPageShowsTheDailyQuizResultsFromTheServer()
    {
        var (server, provider) = await StandIn.SignedInProgram();
        await using var _ = server;
        await using var __ = provider;
        // The preset is set before the view model is resolved, so the page covers seven days.
        UserConfig.Settings.PlayerInsights.DateRangePreset = InsightsDateRangePreset.Last7Days;

        // Today's quiz played with 80%, as the quiz screen sends it.
        var quizzes = provider.GetRequiredService<TeltetecManager>();
        var today = (await quizzes.GetCardles()).Value.Items[0];
        // Submitted as the quiz screen would send it. The score of 0.8 displays as "80".
        Assert.True((await quizzes.SubmitResult(new TeltetecUserResult
        {
            Id = Guid.NewGuid(), TeltetecId = today.TeltetecId, Score = 0.8, CreatedOn = DateTime.UtcNow, UpdatedOn = DateTime.UtcNow,
        }, CancellationToken.None)).IsSuccess);

        await using var scope = provider.CreateAsyncScope();
        var viewModel = scope.ServiceProvider.GetRequiredService<TeltetecHistoryInsightsViewModel>();
        var view = scope.ServiceProvider.GetRequiredService<IPresentationFactory>().CreateViewFor(viewModel);
        view.DataContext = viewModel;
        new Window { Width = 1200, Height = 900, Content = view }.Show();
        await viewModel.OnRoutePresenting(true);

        // One of the seven days in range was played.
        Assert.Equal(("1/7", "80"), (viewModel.PlayedDisplay, viewModel.BestScoreDisplay));
        Assert.Equal(7, viewModel.Rows.Count);
        // Row 0 is today, because rows run newest first.
        Assert.Equal(("80", "4/5", "Good"), (viewModel.Rows[0].ScoreText, viewModel.Rows[0].ResultText, viewModel.Rows[0].RatingLabel));
        // A day in range with no submitted result shows as missed.
        Assert.Equal("Missed", viewModel.Rows[1].ResultText);
        Assert.Contains(viewModel.ActivityCells, cell => cell.Text == "80");

        // The list on the page draws one day row per row of the view model, newest first.
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
        // Exactly one row panel is expected, and all its children are day rows.
        var rows = view.GetVisualDescendants().OfType<FixedHeightRowPanel>().Single().Children.Cast<TeltetecDayRowControl>().ToList();
        Assert.Equal(viewModel.Rows, rows.Select(row => row.Row));
    }
}
