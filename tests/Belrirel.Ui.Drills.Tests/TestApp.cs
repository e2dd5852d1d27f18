using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(Belrirel.Ui.Drills.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belrirel.Ui.Drills.Tests;

public class TestApp : Application
{
    /// <summary>
    /// Fluent is added first so the program's themes added after it take precedence over it.
    /// </summary>
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new Belrirel.AvaloniaTheme.DesignTheme());
        Styles.Add(new Belrirel.AvaloniaControls.IxbeToTheme());
    }

    /// <summary>
    /// Skia with real drawing, rather than headless drawing, gives controls actual text measurement
    /// and layout.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}
