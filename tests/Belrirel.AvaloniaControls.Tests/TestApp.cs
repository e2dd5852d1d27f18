using Avalonia;
using Avalonia.Headless;

[assembly: AvaloniaTestApplication(typeof(Belrirel.AvaloniaControls.Tests.TestApp))]

namespace Belrirel.AvaloniaControls.Tests;

public class TestApp : Application
{
    // The card brushes the table draws with come from the controls' theme, as in the program's App.
    public override void Initialize() => Styles.Add(new IxbeToTheme());

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
