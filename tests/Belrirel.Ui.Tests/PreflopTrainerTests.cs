using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.PreflopTrainer;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Tests;

public class PreflopTrainerTests
{
    static void Click(Window window, string text)
    {
        // Matches trimmed text among visible blocks only, so a hidden step's identical label is
        // never hit; First takes the earliest in tree order.
        var target = window.GetVisualDescendants().OfType<TextBlock>().First(t => t.Text?.Trim() == text && t.IsEffectivelyVisible);
        var point = target.TranslatePoint(new Point(target.Bounds.Width / 2, target.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>The trainer's view, signed in to the stand-in: Continue leads to the session length, and the hand count picked there goes with the drill it starts.</summary>
    [AvaloniaFact]
    public async Task Continue_shows_the_session_length_and_the_chosen_hand_count_starts_the_drill()
    {
        var (server, provider) = await StandIn.SignedInProgram();
        await using var _ = server;
        await using var __ = provider;
        var view = provider.GetRequiredService<IPresentationFactory>().CreateNewPresentationScopeFor<PreflopTrainerViewModel>().Owner!;
        var trainer = (PreflopTrainerViewModel)view.DataContext!;
        var window = new Window { Width = 1600, Height = 1000, Content = view };
        window.Show();
        // Called by hand, since no router presents this view here.
        await trainer.OnRoutePresented(true);
        DrillTableRouteState? started = null;
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<object, NavigationRequestMessage>(recipient, (_, m) => started = m.RouteModel.State as DrillTableRouteState);

        Click(window, "Continue");
        Assert.True(trainer.IsStep2);
        Click(window, "25");
        Click(window, "Start Training");
        // Waits up to 200 rounds of about 10 ms for the start message; if none comes, started
        // stays null and the assertion fails.
        for (var i = 0; started is null && i < 200; i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(10);
        }

        // Unregistered before asserting, so the listener is gone whatever the outcome.
        WeakReferenceMessenger.Default.UnregisterAll(recipient);
        Assert.Equal(25, started?.SessionConfiguration?.TargetHandCount);
        window.Close();
    }
}
