using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.SimBrowser;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.UserConfiguration;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Tests;

public class ExternalWindowTests
{
    /// <summary>
    /// The sim browser opened in its own window, as the shell opens it for a spot: its Back closes
    /// that window, and the window it was opened from stays open.
    /// </summary>
    [AvaloniaFact]
    public async Task Back_in_the_sim_browser_window_closes_only_that_window()
    {
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        await using var appScope = provider.CreateAsyncScope();
        var mainScope = appScope.ServiceProvider.GetRequiredService<IPresentationFactory>()
            .CreateNewPresentationScopeFor<SimBrowserViewModel>();
        var mainWindow = new Window { Content = mainScope.Owner };
        mainWindow.Show();
        Window? opened = null;
        var recipient = new object();
        // The opened window is known only from this message, so the listener is registered before
        // the call and removed right after it.
        WeakReferenceMessenger.Default.Register<object, ExternalWindowOpenedMessage>(recipient, (_, m) => opened = m.Window);

        await mainScope.ServiceProvider.GetRequiredService<IInteractionService>().ShowWindowFor<SimBrowserViewModel>();
        WeakReferenceMessenger.Default.UnregisterAll(recipient);
        var window = Assert.IsType<SimBrowserWindow>(opened);
        // Runs the queued layout so Back has bounds before its centre is worked out.
        Dispatcher.UIThread.RunJobs();
        var back = window.GetVisualDescendants().OfType<Button>().Single(b => b.Content as string == "Back");
        // Clicking at the centre, in window coordinates, goes through hit testing instead of
        // invoking the command.
        var point = back.TranslatePoint(new Point(back.Bounds.Width / 2, back.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();

        Assert.False(window.IsVisible);
        Assert.True(mainWindow.IsVisible);
        mainWindow.Close();
    }
}
