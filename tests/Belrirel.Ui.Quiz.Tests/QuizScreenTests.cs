/*
 * Drives the quiz feature through the full program from StandIn.SignedInProgram, which returns a
 * running server and a service provider that each test disposes when it ends. One headless test
 * opens the quiz home view the way the router does and reads the overview lines. One loads the
 * first listed quiz through TeltetecManager and plays to the hero's first decision to check how a
 * raise is labelled. One renders the decision review for a hand built in place and checks that the
 * hero's cards appear in the converter's display form.
 */
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Belrirel.Api.Contracts.Teltetec.Models;
using Belrirel.Api.Server;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Desktop.Services;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.StripePayments;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities.UserSessions;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Poker.Enums;

namespace Belrirel.Ui.Quiz.Tests;

public class QuizScreenTests
{
    [AvaloniaFact]
    public async Task Quiz_home_overview_shows_the_days_quiz_and_the_players_numbers()
    {
        var (server, provider) = await StandIn.SignedInProgram();
        // await using disposes in reverse order of declaration: the scope first, then the
        // provider, then the server, so services are released before the server they call stops.
        await using var _ = server;
        await using var __ = provider;
        await using var scope = provider.CreateAsyncScope();

        // As RouteContainer opens the route: the view is created first, then gets its view model.
        var view = scope.ServiceProvider.GetRequiredService<TeltetecHomeView>();
        var viewModel = scope.ServiceProvider.GetRequiredService<TeltetecHomeViewModel>();
        view.DataContext = viewModel;
        // The view must be in a shown window for its resources to join the visual tree; the
        // IsAttachedToVisualTree assert below depends on this.
        new Window { Content = view }.Show();
        // Presenting comes before Presented, as in the router, and the overview lines are read
        // only after both calls have completed.
        await viewModel.OnRoutePresenting(true);
        await viewModel.OnRoutePresented(true);

        // The overview panel is looked up as a view resource under the key teltetecOverview; the
        // cast fails if that key is renamed or the resource is not a StackPanel.
        var overview = (StackPanel)view.Resources["teltetecOverview"]!;
        var lines = overview.Children.OfType<TextBlock>().Select(t => t.Text).ToList();
        Assert.True(overview.IsAttachedToVisualTree());
        Assert.Contains("Opening the small blind", lines);
        Assert.Contains("Played: 0", lines);
    }

    [Fact]
    public async Task Stand_in_quiz_raise_reads_its_size_in_big_blinds()
    {
        var (server, provider) = await StandIn.SignedInProgram();
        await using var _ = server;
        await using var __ = provider;
        var manager = provider.GetRequiredService<TeltetecManager>();
        // The first quiz from GetCardles is used, and .Value is read from each Result without
        // checking for success.
        var id = (await manager.GetCardles()).Value.Items.First().TeltetecId;
        var game = new TeltetecGame((await manager.GetTeltetec(id, false, default)).Value, NullLogger<TeltetecGame>.Instance);
        // NextHand has to run before PlayUntilHeroDecision. The last step that call returns holds
        // the hero's options.
        game.NextHand();

        // Single fails the test unless exactly one raise option exists.
        var raise = game.PlayUntilHeroDecision().Last().HeroActionOptions.Single(o => o.Action.Type == ActionType.Raise);

        // The raise is labelled in big blinds, 2.5bb, and not in chips.
        Assert.Equal("Raise 2.5bb", raise.Action.ToString());
    }

    [AvaloniaFact]
    public void Decision_review_shows_the_heros_cards()
    {
        var hand = new TeltetecHand
        {
            StartingStacks = [100f, 100f], SbInChips = 0.5f, BbInChips = 1f, HeroHand = "AsKs", EndNodeId = "r:0:f", ExternalEndNodeId = "",
            HeroDecisions = [new TeltetecHeroDecision { NodeId = "r:0", CorrectNodeId = "r:0:f", ActionOptions = [] }],
        };
        // Index 0 selects the hand's only hero decision.
        var review = new TeltetecDecisionReview { DataContext = TeltetecDecisionViewModel.Create(hand, 0, null) };
        new Window { Content = review }.Show();

        // Only effectively visible text blocks are counted, so text held in hidden parts of the
        // review cannot make the test pass.
        var shown = review.GetVisualDescendants().OfType<TextBlock>().Where(t => t.IsEffectivelyVisible).Select(t => t.Text).ToList();

        // The expected text comes from the same converter the view uses, with invariant culture,
        // so the test does not fix a card format of its own.
        Assert.Contains(BelrirelConverters.CardStringToCardDisplayString.Convert("AsKs", typeof(string), null, System.Globalization.CultureInfo.InvariantCulture), shown);
    }
}
