/*
 * Boots the desktop app. Initialize sets TLS and a number culture before the XAML loads.
 * OnFrameworkInitializationCompleted then sets up Serilog, fills the shared Ioc.Default container,
 * shows a splash screen while setup and the session manager run, and swaps in the main window.
 * Services registered in ConfigureServices live only in Ioc.Default. The generic host built
 * alongside carries just the hosted background service; it is started last and stopped from the
 * desktop Exit handler. Views for view models are resolved from Ioc.Default through the
 * ViewLocator added to DataTemplates.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Templates;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using Belrirel.Core.Data;
using Belrirel.Core.Models.Drill;
using Belrirel.Core.Utilities;
using Belrirel.Ui.Core;
using Belrirel.Ui.Core.Utilities;
using Belrirel.Ui.Desktop.Auth;
using Belrirel.Ui.Desktop.ViewModels;
using Belrirel.Ui.Desktop.ViewModels.Train;
using Belrirel.Ui.Desktop.Views;
using Belrirel.Ui.Desktop.Views.Train;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Json;
using Supabase.Gotrue;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Belrirel.Ui.Desktop
{
    public partial class App : Application
    {
        private const string _updateUrl = "https://content.trainer.example/LocalTrainer/Releases/win-x64";

        private const string SupabaseUrl = "https://platform.trainer.example";
        private const string SupabaseAnonKey = "<SUPABASE_ANON_KEY>";

        public override void Initialize()
        {
            // Forces TLS 1.2 for connections made through ServicePointManager, and does so before
            // any HTTP client is created.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Set the global culture to one that uses '%' on the right
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // Pattern 1 puts the '%' straight after the digits with no space, so 0.25 formatted as
            // P0 reads "25%" and -0.25 reads "-25%", where the invariant culture would print "25
            // %".
            culture.NumberFormat.PercentNegativePattern = 1;
            culture.NumberFormat.PercentPositivePattern = 1;
            // These are process-wide defaults, so threads that never set their own culture,
            // including later thread-pool threads, format numbers the same way.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// This is async void, so an exception after the first await is not returned to a caller
        /// but raised on the UI synchronization context. The order matters: logging first, then
        /// services, then the ViewLocator, because the splash and main view models are resolved
        /// from Ioc.Default.
        /// </summary>
        public override async void OnFrameworkInitializationCompleted()
        {
            var builder = Host.CreateApplicationBuilder(Environment.GetCommandLineArgs());

            // Runs before ConfigureServices so the static Log.Logger that AddSerilog writes
            // through is already set.
            await ConfigureLogger();

            ConfigureServices();

            builder.Services.AddHostedService<HostedBackgroundService>();

            var host = builder.Build();

            // Added to DataTemplates so a view model placed in content is shown with its matching
            // view from the container.
            var viewLocator = Ioc.Default.GetRequiredService<ViewLocator>();
            DataTemplates.Add(viewLocator);

            // SPLASH
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                var splashVm = Ioc.Default.GetRequiredService<SplashScreenViewModel>();

                var splash = new SplashScreenView
                {
                    DataContext = splashVm,
                };

                desktop.MainWindow = splash;
                splash.Show();

                // Progress<T> captures the UI synchronization context here, so reports from setup
                // code on other threads update the splash status on the UI thread.
                var progress = new Progress<string>(msg => splashVm.Status = msg);

                // ConfigureAwait(true) keeps the rest of startup on the UI thread, which is needed
                // because windows are created and shown below.
                await SetupManager.RunSetup(_updateUrl, progress, splash).ConfigureAwait(true);


                // Get shared session manager
                progress.Report("Initializing session...");
                var sessionManager = Ioc.Default.GetRequiredService<UserSessionManager>();
                // The session is initialized before the main view model is asked for its auth
                // state, so CheckAuthState sees what Initialize set up.
                await sessionManager.Initialize();

                // Get MainWindowViewModel and optionally navigate or evaluate session
                var mainVm = Ioc.Default.GetRequiredService<MainWindowViewModel>();
                // Home content is loaded and the auth state checked before the window becomes
                // visible.
                await mainVm.HomeBtnClick();
                mainVm.CheckAuthState();

                // Show your main window
                var mainWindow = new MainWindow
                {
                    DataContext = mainVm
                };

                // Now show the main window
                desktop.MainWindow = mainWindow;
                mainWindow.Show();
                splash.Close();

                desktop.MainWindow = mainWindow;

                // When the desktop lifetime exits, the host is stopped synchronously with a
                // five-second limit and then disposed.
                desktop.Exit += (_, _) =>
                {
                    host.StopAsync(TimeSpan.FromSeconds(5)).GetAwaiter().GetResult();
                    host.Dispose();
                };
                splash.Close();

                // As soon as you actually show it:
                desktop.MainWindow?.Show();

            }

            base.OnFrameworkInitializationCompleted();

            // The host starts only after the windows are handled, so
            // HostedBackgroundService.StartAsync runs once the UI is up.
            await host.StartAsync();
        }

        /// <summary>
        /// Builds its own ServiceCollection and hands the resulting provider to Ioc.Default;
        /// nothing registered here reaches the generic host's services.
        /// </summary>
        private void ConfigureServices()
        {
            var services = new ServiceCollection();

            // Serilog configuration
            services.AddLogging(loggingBuilder =>
            {
                loggingBuilder.AddSerilog(dispose: true);
            });

            // Registers a singleton factory for the SQLite context at Globals.DB_FILE_PATH. Split
            // queries load each included collection in a separate SQL statement instead of one
            // large join.
            services.AddDbContextFactory<BelrirelDbContext>(o =>
                  o.UseSqlite($"Data Source={Globals.DB_FILE_PATH}",
                              oo => oo.UseQuerySplittingBehavior(QuerySplittingBehavior.SplitQuery)),
                  ServiceLifetime.Singleton);

            // Register your IHttpClientFactory (or create an HttpClient manually)
            services.AddHttpClient("SupabaseGotrue")
                            .RemoveAllLoggers()
                            .AddTransientHttpErrorPolicy(p => p.WaitAndRetryAsync(Backoff.DecorrelatedJitterBackoffV2(TimeSpan.FromSeconds(.5), 5)));

            // Both named clients drop the default HTTP logging and retry transient failures (5xx,
            // 408, network errors) up to five times. The delays use decorrelated jitter, starting
            // around half a second.
            services.AddHttpClient("BelrirelApi", client =>
                {
                    client.BaseAddress = new Uri("https://api.trainer.example/");
                })
                .RemoveAllLoggers()
                .AddTransientHttpErrorPolicy(p => p.WaitAndRetryAsync(Backoff.DecorrelatedJitterBackoffV2(TimeSpan.FromSeconds(.5), 5)))
                ;

            // Register GotrueClient as a singleton (it needs options and HttpClient)
            services.AddSingleton<GotrueClient>(sp =>
            {
                // The auth client receives the factory rather than a single HttpClient, and the
                // project key is set as the apikey header in its options.
                var httpClientFactory = sp.GetRequiredService<IHttpClientFactory>();
                var options = new ClientOptions
                {
                    Url = SupabaseUrl + "/auth/v1",
                    Headers = []
                };
                options.Headers.Add("apikey", SupabaseAnonKey);
                return new GotrueClient(httpClientFactory, options);
            });

            // Register the Shared User Ssession manager
            services.AddSingleton<UserSessionManager>();

            // login
            services.AddTransient<LoginService>();
            services.AddTransient<LoginViewModel>();

            services.AddTransient<SimManager>();
            services.AddTransient<SimManagerFactory>();
            services.AddTransient<DrillGameFactory>();
            services.AddTransient<ImageLoader>();

            // view model for mainWindows
            services.AddTransient<MainWindowViewModel>();
            services.AddHostedService<HostedBackgroundService>();

            // Register the ViewLocator
            services.AddTransient<ViewLocator>();

            // Add MainWindow
            services.AddSingleton<MainWindow>();

            services.AddView<SettingsViewModel, SettingsView>();

            services.AddView<LibrarySelectionViewModel, LibrarySelectionView>();
            services.AddView<TrainOverviewViewModel, TrainOverviewView>();

            services.AddView<CustomDrillViewModel, CustomDrillView>();

            services.AddView<DrillNodeExplorerViewModel, DrillNodeExplorerView>();
            services.AddView<FlopFilterViewModel, FlopFilterView>();

            services.AddView<SimBrowserViewModel, SimBrowserView>();
            services.AddView<SimBrowserWindowViewModel, SimBrowserWindowView>();
            services.AddView<LocalSimsLibraryViewModel, LocalSimsLibraryView>();

            services.AddView<EditPreflopViewModel, EditPreflopView>();
            services.AddView<EditPostflopViewModel, EditPostflopView>();
            services.AddView<EditPackViewModel, EditPackView>();
            services.AddView<EditLibraryViewModel, EditLibraryView>();


            // Registers every class in this assembly whose name ends in ViewModel as a transient
            // under its own type, so any view model can be resolved without a manual entry. In
            // Microsoft DI the last registration for a type is the one resolved.
            GetType().Assembly.GetTypes()
                .Where(t => t.IsClass)
                .Where(t => t.Name.EndsWith("ViewModel"))
                .ToList()
                .ForEach(vmt => services.AddTransient(vmt, vmt));

            // Does the same for names ending in View; names ending in ViewModel end in "Model" and
            // so are not matched again here.
            GetType().Assembly.GetTypes()
                .Where(t => t.IsClass)
                .Where(t => t.Name.EndsWith("View"))
                .ToList()
                .ForEach(vmt => services.AddTransient(vmt, vmt));

            // Build the service provider and configure MVVM DI
            Ioc.Default.ConfigureServices(services.BuildServiceProvider());
        }

        /// <summary>
        /// Writes Verbose-level JSON logs to Globals.LOG_DIRECTORY. Files roll daily, with the date
        /// inserted before the extension of log-.json, and the two newest are kept. Sources under
        /// "Microsoft" are held at Warning.
        /// </summary>
        private static async Task ConfigureLogger()
        {
            var logPath = Path.Combine(Globals.LOG_DIRECTORY, "log-.json");

            if (!Directory.Exists(Globals.LOG_DIRECTORY))
            {
                try
                {
                    Directory.CreateDirectory(Globals.LOG_DIRECTORY);
                }
                catch
                {
                    // If the directory cannot be created, logging has nowhere to write, so the
                    // user is told on the UI thread and the process exits with code 2.
                    await Dispatcher.UIThread.InvokeAsync(async () =>
                    {
                        await MessageBoxManager.GetMessageBoxStandard("Error", "Unable to create log directory",
                            ButtonEnum.Ok, Icon.None, WindowStartupLocation.CenterScreen).ShowAsync();
                        Environment.Exit(2);
                    });
                }
            }

            Log.Logger = new LoggerConfiguration()
                .WriteTo.File(
                    new JsonFormatter(),
                    logPath,
                    LogEventLevel.Verbose,
                    rollingInterval: RollingInterval.Day,
                    retainedFileCountLimit: 2)
                .Enrich.WithThreadId()
                .MinimumLevel.Verbose()
                .MinimumLevel.Override("Microsoft", new LoggingLevelSwitch(LogEventLevel.Warning))
                .CreateLogger();
        }
    }
}
