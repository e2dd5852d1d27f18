using Avalonia;
using System;
using Avalonia;
using System;
using Velopack;

namespace Belrirel.Ui.Desktop;

sealed class Program
{
    // Initialization code. Don't use any Avalonia, third-party APIs or any
    // SynchronizationContext-reliant code before AppMain is called: things aren't initialized
    // yet and stuff might break.
    [STAThread]
    public static void Main(string[] args)
    {
        // VELOPACK
        VelopackApp.Build().Run();

        // AVALONIA
        BuildAvaloniaApp()
            .StartWithClassicDesktopLifetime(args);
    }

    // Avalonia configuration, don't remove; also used by visual designer.
    public static AppBuilder BuildAvaloniaApp()
    {
                // Touching these types loads the Svg.Skia assembly, so XAML that uses its SVG
                // markup extension and control can resolve them.
                GC.KeepAlive(typeof(Avalonia.Svg.Skia.SvgImageExtension).Assembly);
                GC.KeepAlive(typeof(Avalonia.Svg.Skia.Svg).Assembly);

        return AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace();
    }
}
