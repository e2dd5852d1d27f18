using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using Belrirel.AvaloniaTheme;

[assembly: AvaloniaTestApplication(typeof(Belrirel.Ui.Quiz.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belrirel.Ui.Quiz.Tests;

public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new DesignTheme());
        Styles.Add(new Belrirel.AvaloniaControls.IxbeToTheme());
    }

    /// <summary>
    /// Skia with real drawing, rather than headless drawing, gives controls actual text measurement
    /// and layout.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}
