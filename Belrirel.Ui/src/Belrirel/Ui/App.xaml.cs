/*
 * Loads the app's XAML markup, registers the theme once framework setup completes, then opens the
 * main window under a classic desktop lifetime.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Belrirel.AvaloniaTheme;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui;

public partial class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        BelrirelThemeRegistry.EnsureThemeRegistered();

        // Other lifetimes get no main window here.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new MainWindow();
        }

        base.OnFrameworkInitializationCompleted();
    }
}
