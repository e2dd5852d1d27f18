using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using Belrirel.AvaloniaTheme;

[assembly: AvaloniaTestApplication(typeof(Belrirel.Ui.Sims.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belrirel.Ui.Sims.Tests;

public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new DesignTheme());
    }

    /// <summary>
    /// Skia renders for real (UseHeadlessDrawing off), so controls are laid out and have bounds the
    /// click tests can hit.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}
