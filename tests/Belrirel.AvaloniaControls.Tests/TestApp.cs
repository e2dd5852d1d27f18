using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;

[assembly: AvaloniaTestApplication(typeof(Belrirel.AvaloniaControls.Tests.TestApp))]

namespace Belrirel.AvaloniaControls.Tests;

public class TestApp : Application
{
    // The themes and Ioc.Default are set up as in the program's App: the controls' theme holds
    // the card brushes, and controls find app services through Ioc.Default.
    static TestApp() => Ioc.Default.ConfigureServices(new ServiceCollection().BuildServiceProvider());

    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new IxbeToTheme());
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
