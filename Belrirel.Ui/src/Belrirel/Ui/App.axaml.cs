using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Themes.Fluent;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.Main;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Utilities;
using Belrirel.Ui.Telemetry;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Events;
using OpenTelemetry.Trace;

namespace Belrirel.Ui;

public class App(
    Action<IServiceCollection>? configurePlatformServices) : Application
{
    private readonly Action<IServiceCollection>? _configurePlatformServices = configurePlatformServices;
    
    private IServiceProvider? _appServiceProvider;
    private IPresentationScope? _mainPresentationScope;
    
    private static bool _isInitialized;

    public App() : this(null)
    {
    }

    /// <summary>
    /// Exposes exception details from failed startup when running on a
    /// background thread (headless testing). Null on a full desktop run.
    /// </summary>
    public static Exception? HeadlessInitializationError { get; private set; }

    public override void Initialize()
    {
        DisplayCulture.ApplyAsDefault();
        AvaloniaXamlLoader.Load(this);
        // This replaces the Name set in App.axaml, which the loader has just applied.
        Name = GlobalValues.ProductName;
    }
    
    /// <summary>
    /// Re-surfaces the main window if it never became visible. Idempotent -- safe to call even
    /// when the window is already visible.
    /// </summary>
    public static void ActivateMainWindow() =>
        Avalonia.Threading.Dispatcher.UIThread.Invoke(() =>
        {
            if (Avalonia.Application.Current?.ApplicationLifetime
                is not IClassicDesktopStyleApplicationLifetime { MainWindow: { } window }) return;

            window.Show();
            window.Activate();

            // Win32: Show() alone can land the window BEHIND the owner
            // (the splash) when the activating thread doesn't have
            // foreground-lock permission. A Topmost round-trip forces
            // real z-ordering regardless; Topmost is then cleared so the
            // window behaves normally.
            window.Topmost = true;
            window.Topmost = false;
        });

    /// <summary>
    /// Because this is async void, an exception is not returned to a caller. Outside headless
    /// testing the filter below does not match, so the exception escapes this method.
    /// </summary>
    public override async void OnFrameworkInitializationCompleted()
    {
        base.OnFrameworkInitializationCompleted();

        try
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime classic)
            {
                if (GlobalValues.IsHeadlessTesting)
                {
                    // A classic lifetime under headless testing shuts down at once with exit code
                    // -1. Headless runs use the single-view path below.
                    _ = classic.TryShutdown(-1);
                }
                else
                {
                    var splashWindow = new SplashScreenWindow();
                    // The handlers are attached before the splash is shown, so a close during the
                    // splash still reaches them.
                    classic.Exit += OnExit;
                    classic.ShutdownRequested += OnShutdownRequested;
                    splashWindow.Show();
                    // The desktop path runs the same bootstrap and setup phases as the single-view
                    // path below, then shows the main window in place of the splash.
                    // The main window is made after bootstrap, which loads the settings its title reads.
                    var mainView = await RunSetupPhase(splashWindow.SplashView, await RunBootstrapPhase(
                        ServiceRegistry.BuildBootstrapProvider().GetRequiredService<BootstrapManager>(), splashWindow.SplashView));
                    var mainWindow = new MainWindow { DataContext = mainView?.DataContext };
                    mainWindow.MainContent.Child = mainView;
                    classic.MainWindow = mainWindow;
                    ActivateMainWindow();
                    splashWindow.Close();
                    return;
                }
            }

            if (ApplicationLifetime! is not ISingleViewApplicationLifetime single)
                return;
            
            // Single-view lifetime (mobile / headless): the lifetime is
            // already running, so we call RunSetupPhase ourselves to swap
            // the bootstrap view out for MainView.
            var splashView = new SplashScreenView();
            var decorator = new Decorator { Child = splashView };
            single.MainView = decorator;

            var bootstrapProvider = ServiceRegistry.BuildBootstrapProvider();
            var bootstrapManager = bootstrapProvider.GetRequiredService<BootstrapManager>();

            if (GlobalValues.IsHeadlessTesting)
            {
                // A HeadlessUnitTestSession supplies its own synchronization
                // context, so `await` would attempt to marshall the results back onto that thread.
                // GetAwaiter/GetResult avoids the async state machine for this fetch.
                var bootstrapContext = FetchHeadlessBootstrapContext(bootstrapProvider);

                // Setup builds views and updates the splash, so it runs on the UI thread as on the
                // other paths; blocking that thread for it would deadlock.
                var view = await RunSetupPhase(splashView, bootstrapContext);
                single.MainView = view;
                ActivateMainWindow();
            }
            else
            {
                Log.Information("Starting on a {Platform}", Environment.OSVersion.Platform);
                // Bootstrap must finish before setup, because setup builds its services from the
                // bootstrap context.
                decorator.Child = await RunSetupPhase(splashView, await RunBootstrapPhase(bootstrapManager, splashView));
                ActivateMainWindow();
            }
        }
        catch (Exception e) when (GlobalValues.IsHeadlessTesting)
        {
            // The error is recorded here rather than rethrown, so a headless test can read it
            // after startup.
            HeadlessInitializationError = e;
        }
    }
    
    /// <summary>
    /// Fetches client settings synchronously with Task.Run().GetAwaiter().GetResult().
    /// There is no UI or HTTP retry layer here; a failed fetch throws.
    /// </summary>
    /// <param name="bootstrapProvider"> minimal service provider with client services to support headless testing. </param>
    private static BootstrapContext FetchHeadlessBootstrapContext(IServiceProvider bootstrapProvider)
    {
        var clientSettingsService = bootstrapProvider.GetRequiredService<ClientSettingsService>();
        
        var clientSettings = Task
            .Run(() => clientSettingsService.FetchSettingsAsync())
            .GetAwaiter()
            .GetResult();

        if (clientSettings.IsError)
        {
            // In headless testing this exception is caught in OnFrameworkInitializationCompleted
            // and stored in HeadlessInitializationError.
            throw new InvalidOperationException(
                $"Headless testing requires client settings from the API at {GlobalValues.ActiveApiUri}, " +
                $"but the fetch failed ({clientSettings.Error.Details}). Is the API running?");
        }
        
        return new BootstrapContext
        {
            SentryDsn = clientSettings.Value.SentryDsn,
            Environment = clientSettings.Value.Environment,
            SupabaseUrl = clientSettings.Value.SupabaseUrl,
            SupabaseAnonKey = clientSettings.Value.SupabaseAnonKey
        };
    }
    
    #region Pre-Main & Main Lifecycle

    /// <summary>
    /// Phase 1: Bootstrap - Initialize critical services for error handling (Sentry) and auth (Supabase)
    /// before communicating with the API
    /// </summary>
    /// <param name="bootstrapManager"> manages app startup before the setup phase </param>
    /// <param name="splashView"> splash screen with progress communication and error handling </param>
    private async Task<BootstrapContext?> RunBootstrapPhase(
        BootstrapManager bootstrapManager, SplashScreenView splashView)
    {
        Log.Information("Starting bootstrap phase");

        var bootstrapContext = await bootstrapManager.RunBootstrap(splashView);
        // FatalSplashExit calls Environment.Exit, so a null context or a fatal splash never
        // returns from here.
        if (bootstrapContext is null || splashView.State == SplashState.Fatal)
            await FatalSplashExit(splashView);

        Log.Information("Completed bootstrap phase");
        return bootstrapContext;
    }

    /// <summary>
    /// Phase 2: Runs setup with a bootstrap context; creates singleton services and app dependencies, then runs
    /// the setup manager on the main view.
    /// </summary>
    private async Task<MainView?> RunSetupPhase(SplashScreenView splashView, BootstrapContext? bootstrapContext)
    {
        Log.Information("Starting setup phase");
        
        // A null context never gets here on the bootstrap path, because RunBootstrapPhase calls
        // FatalSplashExit, which ends the process.
        var appServiceProvider = CreateAppServiceProvider(bootstrapContext!);

        var mainViewScope =
            appServiceProvider.GetRequiredService<IPresentationFactory>().CreateNewPresentationScopeFor<MainViewModel>();
        
        _mainPresentationScope = mainViewScope;
        
        // This cast throws InvalidCastException if the scope's owner is not a MainView.
        var mainView = (MainView)mainViewScope.Owner;
        
        var rootPresentationFactory = Ioc.Default.GetRequiredService<IPresentationFactory>();
        var rootPresentationScope = Ioc.Default.GetRequiredService<IPresentationScope>();

        rootPresentationScope.Initialize(
            mainViewScope.Owner,
            rootPresentationFactory,
            serviceScope: null!,   // app-owned universal services
            provider: Ioc.Default);
        
        var setupManager = appServiceProvider.GetRequiredService<ISetupManager>();
        Log.Information("Running setup");

        // A false result and a fatal splash state both end the process.
        if (await setupManager.RunSetup(splashView, null) is false ||
            splashView.State == SplashState.Fatal)
        {
            await FatalSplashExit(splashView);
        }

        Log.Information("Completed setup phase");
        
        return mainView;
    }

    private IServiceProvider CreateAppServiceProvider(BootstrapContext bootstrapContext)
    {
        var serviceCollection = new ServiceCollection();
        
        ServiceRegistry.AddAppServices(serviceCollection, bootstrapContext);
        _configurePlatformServices?.Invoke(serviceCollection);

        var appServiceProvider = serviceCollection.BuildServiceProvider();
        
        _appServiceProvider = appServiceProvider;

        // Resolved only for its side effect. The container builds services lazily, so this creates
        // the tracer provider before setup runs; OnShutdownRequested later resolves it again to
        // flush.
        appServiceProvider.GetRequiredService<OpenTelemetry.Trace.TracerProvider>();

        if (!_isInitialized)
        {
            // Ioc.Default is process-wide and accepts a provider only once; calling
            // ConfigureServices a second time throws.
            Ioc.Default.ConfigureServices(appServiceProvider);
            _isInitialized = true;
        }

        var viewLocator = appServiceProvider.GetRequiredService<ViewLocator>();
        // Each call appends another locator to the application's DataTemplates.
        DataTemplates.Add(viewLocator);

        return appServiceProvider;
    }

    [DoesNotReturn]
    private async Task FatalSplashExit(SplashScreenView splashView)
    {
        Log.Fatal("Single view setup ended prematurely with {Status} on {Platform}",
            splashView.Status, Environment.OSVersion.Platform);

        // The first delay leaves the current splash status visible, and the second shows the exit
        // message. Together they hold the splash for about 4 s before the process exits.
        await Task.Delay(TimeSpan.FromSeconds(2));
        splashView.Fatal(
            $"{GlobalValues.ProductName} is exiting...");
        await Task.Delay(TimeSpan.FromSeconds(2));

        // Logging is shut down before Environment.Exit so buffered log events are written out
        // first.
        BelrirelLogging.Shutdown();
        Environment.Exit(1);
    }

    /// <summary>
    /// Last-resort cleanup hook, only reached once the process is actually
    /// exiting. Disposes the main view's services and shuts down logging,
    /// which keeps Serilog from holding the log file open once the app is gone.
    /// </summary>
    private void OnExit(
        object sender,
        ControlledApplicationLifetimeExitEventArgs e)
    {
        try
        {
            // Exit is a synchronous event, so the asynchronous dispose has to block here.
            _mainPresentationScope?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            _mainPresentationScope = null;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "An exception occured while disposing the main view's services");
        }
        finally
        {
            // This runs in finally so logging is shut down even when disposal throws.
            BelrirelLogging.Shutdown();
        }
    }

    /// <summary>
    /// Reports the app closing event and flushes pending traces.
    /// </summary>
    [SuppressMessage("VisualStudio.Perf", "VSTHRD002:Avoid potential deadlocks in synchronous methods",
        Justification = "ShutdownRequested is synchronous and the UI thread must block; the SynchronizationContext is cleared on POSIX shutdown so awaiting would deadlock")]
    private void OnShutdownRequested(
        object? sender,
        ShutdownRequestedEventArgs e)
    {
        try
        {
            // Before the setup phase there are no app services, so nothing is reported.
            if (_appServiceProvider is null) return;

            var analytics = _appServiceProvider.GetService<IAnalyticsReporter>();
            var tracerProvider = _appServiceProvider.GetService<OpenTelemetry.Trace.TracerProvider>();

            if (analytics is null) return;

            // This stays "unknown" when the main window's DataContext is not a MainViewModel.
            string activeSection = "unknown";
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime classicLifetime &&
                classicLifetime.MainWindow?.DataContext is MainViewModel mainVM)
            {
                activeSection = mainVM.ActiveSection.ToString();
            }

            // This blocks the UI thread until the report completes. Any failure is logged below
            // and does not stop shutdown.
            analytics.ReportAppClosing(activeSection).GetAwaiter().GetResult();

            // ForceFlush blocks for up to the given timeout, capped at 3 s
            // to stay inside the OS kill window.
            if (tracerProvider is not null)
                tracerProvider.ForceFlush(timeoutMilliseconds: 3_000);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to report app closing");
        }
    }
    #endregion
}
