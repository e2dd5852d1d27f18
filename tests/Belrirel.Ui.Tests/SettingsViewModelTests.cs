using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;
using CommunityToolkit.Mvvm.DependencyInjection;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Tests;

public class SettingsViewModelTests
{
    [AvaloniaFact]
    public async Task A_setting_picked_on_the_settings_screen_is_saved_to_the_settings_file()
    {
        GlobalValues.IsHeadlessTesting = true;
        // The settings are reloaded after the change, so the assertion reads what was written to
        // the file, not the in-memory copy.
        await UserConfig.LoadSettings();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        await using var scope = provider.CreateAsyncScope();
        var settings = scope.ServiceProvider.GetRequiredService<SettingsViewModel>();
        await settings.OnRoutePresenting(true);
        await settings.OnRoutePresented(true);
        // Any mode other than the current one, so the change is a real one.
        var other = settings.AvailableRngModes.First(m => m != settings.SelectedRngMode);

        settings.SelectedRngMode = other;
        // The change is not awaited here; the fixed 1.5 s wait gives the save time to finish.
        await Task.Delay(1500);

        await UserConfig.LoadSettings();
        Assert.Equal(other.Value, UserConfig.Settings.RngMode);
        await settings.OnRouteReleased();
    }

    [AvaloniaFact]
    public async Task The_server_question_opens_in_the_prompt_view_and_No_keeps_the_server()
    {
        GlobalValues.IsHeadlessTesting = true;
        UserConfig.Settings = new UserSettings();
        UserConfig.Settings.Server.MergeDefaultEndpoints();
        // A loopback address that is not among the default endpoints, so Settings sees an unlisted
        // server.
        var unlisted = new Uri("http://127.0.0.1:9/");
        UserConfig.Settings.Server.BaseUri = unlisted;
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        await using var scope = provider.CreateAsyncScope();
        // The dialog layer under the scope's owner, as MainView carries it, with the view locator
        // that App adds (the dialog theme comes with the test app's IxbeToTheme).
        var owner = new Panel();
        var layer = new DialogHostLayer();
        DialogHostLayer.SetDialogLayer(owner, layer);
        var window = new Window { Width = 1000, Height = 700, Content = new Panel { Children = { owner, layer } } };
        window.DataTemplates.Add(scope.ServiceProvider.GetRequiredService<ViewLocator>());
        window.Show();
        // The scope is initialized by hand with the panel as owner, so its dialogs open in this
        // layer.
        scope.ServiceProvider.GetRequiredService<IPresentationScope>().Initialize(
            owner, scope.ServiceProvider.GetRequiredService<IPresentationFactory>(), scope, scope.ServiceProvider);

        // The server in use is not one of the listed ones, so Settings asks before switching.
        scope.ServiceProvider.GetRequiredService<SettingsViewModel>();
        Dispatcher.UIThread.RunJobs();
        var prompt = Assert.Single(layer.GetVisualDescendants().OfType<PromptView>());
        var no = prompt.GetVisualDescendants().OfType<Button>().Single(b => b.IsEffectivelyVisible && b.Content as string == "No");
        var point = no.TranslatePoint(new Point(no.Bounds.Width / 2, no.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        // Waits up to 200 rounds of about 10 ms for the prompt's host to leave the layer.
        for (var i = 0; layer.Children.Count > 0 && i < 200; i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(10);
        }

        Assert.Empty(layer.Children);
        Assert.Equal(unlisted, UserConfig.Settings.Server.BaseUri);
        window.Close();
    }
}
