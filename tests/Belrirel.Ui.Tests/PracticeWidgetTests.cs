using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.HomeWidgets;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Tests;

public class PracticeWidgetTests
{
    /// <summary>Home's Practice widget, signed in to the stand-in: a click on the Preflop card's blank top-left corner, away from its title, opens the preflop trainer.</summary>
    [AvaloniaFact]
    public async Task A_click_on_a_practice_cards_blank_area_runs_its_command()
    {
        var (server, provider) = await StandIn.SignedInProgram();
        await using var _ = server;
        await using var __ = provider;
        var scope = provider.GetRequiredService<IPresentationFactory>().CreateNewPresentationScopeFor<PracticeWidgetViewModel>();
        var window = new Window { Width = 800, Height = 600, Content = scope.Owner };
        window.Show();
        string? endpoint = null;
        var recipient = new object();
        // Listens on the scope's own messenger; only the endpoint of the request is kept.
        scope.GetRequiredService<IMessenger>().Register<object, NavigationRequestMessage>(recipient, (_, m) => endpoint = m.RouteModel.Endpoint);

        var card = window.GetVisualDescendants().OfType<ActionCard>().Single(c => c.Title == "Preflop");
        // Point (12, 12) inside the card is clear of the title, so the click lands on the card's
        // blank area.
        var corner = card.TranslatePoint(new Point(12, 12), window)!.Value;
        window.MouseDown(corner, MouseButton.Left);
        window.MouseUp(corner, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();

        Assert.Equal("preflop-trainer", endpoint);
        window.Close();
    }
}
