using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(Belrirel.AvaloniaTheme.Tests.TestApp))]

namespace Belrirel.AvaloniaTheme.Tests;

public class TestApp : Application
{
    /// <summary>
    /// FluentTheme gives the base control themes that the DesignTheme tests layer over.
    /// </summary>
    public override void Initialize() => Styles.Add(new FluentTheme());

    /// <summary>
    /// Drawing goes through Skia instead of headless drawing, so rendering-dependent values such as
    /// SVG pictures are really produced.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}
