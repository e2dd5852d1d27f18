using Avalonia.Headless.XUnit;
using CommunityToolkit.Mvvm.DependencyInjection;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.UserConfiguration;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Tests;

public class SettingsViewModelTests
{
    [AvaloniaFact]
    public async Task A_setting_picked_on_the_settings_screen_is_saved_to_the_settings_file()
    {
        GlobalValues.IsHeadlessTesting = true;
        await UserConfig.LoadSettings();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        await using var provider = services.BuildServiceProvider();
        TestIoc.Use(provider);
        await using var scope = provider.CreateAsyncScope();
        var settings = scope.ServiceProvider.GetRequiredService<SettingsViewModel>();
        await settings.OnRoutePresenting(true);
        await settings.OnRoutePresented(true);
        var other = settings.AvailableRngModes.First(m => m != settings.SelectedRngMode);

        settings.SelectedRngMode = other;
        await Task.Delay(1500);

        await UserConfig.LoadSettings();
        Assert.Equal(other.Value, UserConfig.Settings.RngMode);
        await settings.OnRouteReleased();
    }
}
