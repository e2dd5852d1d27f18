using Avalonia;
using System;
using Avalonia;
using System;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Ui.Desktop.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.StripePayments;
using Microsoft.Extensions.DependencyInjection;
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

        // SINGLE INSTANCE: a second launch wakes the running copy and exits
        using var singleInstance = new SingleInstanceService();
        if (!singleInstance.TryAcquireLock())
        {
            singleInstance.SignalExistingInstance();
            return;
        }
        singleInstance.StartListening(App.ActivateMainWindow);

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

        return AppBuilder.Configure(() => new App(services =>
            {
                services.AddTransient<IAppUpdateService, DesktopAppUpdateService>();
                services.AddScoped<IStripePaymentsService, DesktopStripePaymentsService>();
                services.AddScoped<ISoundPlayer, MediaPlayerSoundPlayer>();
            }))
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace();
    }
}
