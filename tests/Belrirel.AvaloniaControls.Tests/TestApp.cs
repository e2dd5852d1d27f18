using Avalonia;
using Avalonia.Headless;

[assembly: AvaloniaTestApplication(typeof(Belrirel.AvaloniaControls.Tests.TestApp))]

namespace Belrirel.AvaloniaControls.Tests;

public class TestApp : Application
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
