using System;
using System.IO;
using System.Net.Http;
using CommunityToolkit.Extensions.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.Account;
using Belrirel.Ui.Features.Analytics;
using Belrirel.Ui.Features.Blitz;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Drills.CustomDrills;
using Belrirel.Ui.Features.Drills.LeaderboardDrills;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Home;
using Belrirel.Ui.Features.Main;
using Belrirel.Ui.Features.HomeWidgets;
using Belrirel.Ui.Features.Onboarding;
using Belrirel.Ui.Features.Paywall;
using Belrirel.Ui.Features.PlayerInsights;
using Belrirel.Ui.Features.PlayerInsights.Teltetec;
using Belrirel.Ui.Features.PlayerInsights.Drills;
using Belrirel.Ui.Features.PreflopTrainer;
using Belrirel.Ui.Features.Reports;
using Belrirel.Ui.Features.Reports.Filters;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Routes;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Features.Shared.Services.Plans;
using Belrirel.Ui.Features.SimBrowser;
using Belrirel.Ui.Features.SimBrowser.BoardSolve;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;
using Belrirel.Ui.Features.SimResolver.Wizard;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Features.UserLogin.Services;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.ErrorHandler;
using Belrirel.Ui.Shared.Features;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Setup;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Belrirel.Ui.Shared.Utilities;
using Belrirel.Ui.Telemetry;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http.Resilience;
using Microsoft.Extensions.Logging;
using OpenTelemetry.Resources;
using OpenTelemetry.Trace;
using Poker.Enums;
using Azure.Monitor.OpenTelemetry.Exporter;
using System.Diagnostics;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Core.Drills;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Notifications;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Serilog;

namespace Belrirel.Ui;

public static partial class ServiceRegistry
{
    private static Uri GetApiUri()
    {
        return GlobalValues.ActiveApiUri;
    }

    /// <summary>
    /// Uses the standard resilience pipeline but swaps in app-specific predicates that decide which
    /// outcomes are retried and which count toward opening the circuit breaker. The limits are
    /// tightened only under headless testing.
    /// </summary>
    private static IHttpClientBuilder AddBelrirelResilienceHandler(this IHttpClientBuilder builder)
    {
        builder.AddStandardResilienceHandler(options =>
        {
            options.Retry.ShouldHandle = BelrirelResiliencePredicates.ShouldRetry;
            options.CircuitBreaker.ShouldHandle = BelrirelResiliencePredicates.ShouldBreak;

            // Outside headless testing, this return leaves the library's default retry count,
            // delays and timeouts in place. Only the two predicates above apply.
            if (!GlobalValues.IsHeadlessTesting)
                return;

            // Worst case under these limits: a 5 s attempt, a 250 ms delay and one 5 s retry come
            // to about 10.25 s. That stays under the 12 s total timeout.
            options.Retry.MaxRetryAttempts = 1;
            options.Retry.Delay = TimeSpan.FromMilliseconds(250);
            options.AttemptTimeout.Timeout = TimeSpan.FromSeconds(5);
            options.TotalRequestTimeout.Timeout = TimeSpan.FromSeconds(12);
            // Sampling is exactly twice the 5 s attempt timeout. The options validation requires
            // the sampling duration to be at least double the attempt timeout, so raising the
            // timeout alone fails at startup.
            options.CircuitBreaker.SamplingDuration = TimeSpan.FromSeconds(10);
        });

        return builder;
    }

    /// <summary>
    /// Registers the minimum services needed to run the bootstrap sequence —
    /// an anonymous HttpClient, a logger, the bootstrap transient, and the
    /// platform services. No Supabase client, no DbContext, no caches.
    /// </summary>
    public static void AddBootstrapServices(IServiceCollection services)
    {
        services.AddHttpClient();
        // This anonymous client has no network debug handler. The app-phase registration of the
        // same name adds one.
        services.AddHttpClient("BelrirelAnonymous", o => o.BaseAddress = GetApiUri())
            .AddPlatformHeaderHandler()
            .AddBelrirelResilienceHandler();

        services.AddLogging(loggingBuilder => loggingBuilder.AddSerilog());

        services.AddTransient<BootstrapManager>();
        services.AddTransient<ILocalStorageInitializer, LocalStorageInitializer>();
        services.AddSingleton<ClientSettingsService>();
        services.AddSingleton<MachineIdProvider>();
        services.AddSingleton<FeatureFlagClient>();
    }

    /// <summary>
    /// A provider with only the bootstrap services, built before the app services exist.
    /// </summary>
    public static IServiceProvider BuildBootstrapProvider()
    {
        var services = new ServiceCollection();
        AddBootstrapServices(services);
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Registers all services that depend on the bootstrap snapshot
    /// (Sentry DSN, Supabase settings, server feature flags).
    /// </summary>
    public static void AddAppServices(IServiceCollection services, BootstrapContext bootstrapContext)
    {
        // Headless testing never receives the DSN from the bootstrap snapshot. A null DSN from the
        // snapshot becomes an empty string.
        string activeSentryDsn = GlobalValues.IsHeadlessTesting
            ? ""
            : bootstrapContext.SentryDsn ?? "";
        // This runs before AddLogging. AddSerilog() with no logger argument writes through the
        // static Serilog logger, so that logger has to be set up first.
        BelrirelLogging.InitializeEarly();
        BelrirelLogging.AttachSentry(activeSentryDsn, bootstrapContext.Environment);
        services.AddLogging(loggingBuilder => loggingBuilder.AddSerilog());

        AddHttpClients(services);
        AddMemoryCaches(services);

        services.AddSingleton<TimeProvider>(TimeProvider.System);
        services.AddSingleton<ClientSettingsService>();
        // Created lazily on first resolution and captures the snapshot. Server flags are applied
        // only when the snapshot carries them; otherwise the service keeps its own initial state.
        services.AddSingleton(_ =>
        {
            var featureFlagService = new FeatureFlagService();
            var serverFlags        = bootstrapContext.ServerFeatureFlags;
            if (serverFlags != null)
                featureFlagService.SetServerFlags(serverFlags);
            return featureFlagService;
        });

        services.AddSingleton<SupabaseClientFactory>();
        // Built once per container, from the snapshot's URL and anon key.
        services.AddSingleton(sp => sp.GetRequiredService<SupabaseClientFactory>()
            .Create(bootstrapContext.SupabaseUrl, bootstrapContext.SupabaseAnonKey));
        services.AddTransient<ISettingsStorage, FileSettingsStorage>();

        services.AddScoped<IPresentationFactory, PresentationFactory>();
        services.AddScoped<IPresentationScope, PresentationScope>();
        services.AddScoped<IInteractionService, InteractionService>();
        services.AddScoped<IClipboardService, ClipboardService>();
        services.AddScoped<ILauncherService, LauncherService>();
        // Each scope gets its own messenger. Recipients registered here do not hear messages sent
        // to WeakReferenceMessenger.Default.
        services.AddScoped<IMessenger, WeakReferenceMessenger>();
        services.AddScoped<IErrorHandler, ErrorHandler>();
        services.AddScoped<ViewLocator>();
        services.AddScoped<ISoundPlayer, NullSoundPlayer>();
        services.AddScoped<IFeatureService, FeatureService>();
        services.AddSingleton<IAccountDeletionFlow, AccountDeletionFlow>();
        services.AddScoped<SessionExpiredPrompt>();
        services.AddScoped<ISimManagerFactory, SimManagerFactory>();
        services.AddScoped<ISimManager, SimManager>();
        services.AddScoped<Belrirel.Ui.Features.Shared.Services.ICloudSimService, CloudSimService>();
        services.AddScoped<ICloudDrillService, CloudDrillService>();
        services.AddScoped<ICloudFlopReportService, CloudFlopReportService>();
        services.AddScoped<ITurnReportService, CloudTurnReportService>();
        services.AddTransient<AggregatedReportViewModel>();
        // Both stores read user settings once, at first resolution, and keep those instances
        // afterwards.
        services.AddSingleton<ReportPresetStore>(_ => new ReportPresetStore(UserConfig.Settings.Reports));
        services.AddSingleton<CustomSolveSizingStore>(_ => CustomSolveSizingStore.ForUserSettings());
        services.AddSingleton<ICloudDrillHistoryService, CloudDrillHistoryService>();
        services.AddSingleton<ICloudDrillConfigurationService, CloudDrillConfigurationService>();
        services.AddSingleton<ICloudSyncGate, CloudSyncGate>();
        services.AddSingleton<ICurrentUserIdProvider, CurrentUserIdProvider>();
        services.AddScoped<IUsageLimitsService, UsageLimitsService>();
        services.AddScoped<INotificationService, NotificationService>();
        services.AddSingleton<NotificationRouter>();
        services.AddSingleton<IDrillHistoryLocalService, DrillHistoryLocalService>();

        services.AddSingleton<ILocalAccountMarker, SyncStateAccountMarker>();
        services.AddSingleton<IDrillHistorySyncService, DrillHistorySyncService>();
        services.AddSingleton<IDrillConfigurationSyncService, DrillConfigurationSyncService>();
        // CloudSyncService is given WeakReferenceMessenger.Default, not the scoped IMessenger. Its
        // messages reach only recipients registered on Default.
        services.AddSingleton<ICloudSyncService>(sp => new CloudSyncService(
            sp.GetRequiredService<IDrillHistorySyncService>(),
            sp.GetRequiredService<IDrillConfigurationSyncService>(),
            WeakReferenceMessenger.Default,
            sp.GetRequiredService<ILogger<CloudSyncService>>()));

        services.AddSingleton<ILocalDataResetService, LocalDataResetService>();

        // Only activities from the "BelrirelPoker.Analytics" source are traced. Each one passes
        // through the custom sampler and processor before export.
        services.AddOpenTelemetry()
            .ConfigureResource(rb => rb.AddService(
                "App",
                "BelrirelPoker",
                GlobalValues.SemanticVersion)
            ).WithTracing(builder =>
                builder.AddSource("BelrirelPoker.Analytics")
                    .AddAzureMonitorTraceExporter(c =>
                    {
                        c.ConnectionString = "InstrumentationKey=<instrumentation-key>;IngestionEndpoint=" + (UserConfig.Settings.Server.TelemetryIngestionUri?.ToString() ?? "https://eastus2-3.in.applicationinsights.azure.com/") + ";LiveEndpoint=https://eastus2.livediagnostics.monitor.azure.com/;ApplicationId=<application-id>";
                    })
                    .SetSampler<UserTelemetrySampler>()
                    .AddProcessor<BelrirelAnalyticsProcessor>()
            );

        // The name must match the AddSource string above exactly; otherwise activities started
        // from this source are not recorded.
        services.AddSingleton(new ActivitySource("BelrirelPoker.Analytics"));
        services.AddScoped<IAnalyticsReporter, ApplicationInsightsReporter>();
        services.AddScoped<IActivityDurationTracker, ActivityDurationTracker>();

        // From EF Core 9, PendingModelChangesWarning is treated as an error during Migrate.
        // Ignoring it, and the non-transactional operation warning, keeps migrations from throwing
        // on either.
        services.AddDbContextFactory<LocalDbContext>(o =>
        {
            o.ConfigureWarnings(w => w
                .Ignore(RelationalEventId.PendingModelChangesWarning)
                .Ignore(RelationalEventId.NonTransactionalMigrationOperationWarning)
            );

            // Split queries run one SQL statement per included collection instead of one large
            // join.
            o.UseSqlite(
                "Data Source=" + GlobalValues.DbFilePath,
                b => b.UseQuerySplittingBehavior(
                    QuerySplittingBehavior.SplitQuery
                )
            );
        });

        // The path climbs out of the storage directory into a sibling folder. For example,
        // X/Storage becomes X/Storage/../BelrirelGTO_Storage/belrirel_database.db, which is
        // X/BelrirelGTO_Storage/belrirel_database.db. Unlike LocalDbContext, no migration warnings
        // are suppressed here.
        services.AddDbContextFactory<Belrirel.Ui.Data.V2Migration.V2DbContext>(o =>
        {
            var v2DbPath = Path.Combine(
                GlobalValues.StorageDirectory, "..", "BelrirelGTO_Storage", "belrirel_database.db");
            o.UseSqlite(
                "Data Source=" + v2DbPath,
                b => b.UseQuerySplittingBehavior(
                    QuerySplittingBehavior.SplitQuery
                )
            );
        });

        // Setup runs the local database update through IFeatureService.
        services.AddTransient<ILocalDatabaseUpdateService, LocalDatabaseUpdateService>();
        services.AddTransient<ISetupManager, SetupManager>();

        // These four calls only add registrations. Nothing is resolved yet, so their order does
        // not matter.
        AddServices(services);
        AddViewModels(services);
        AddViews(services);
        AddSettings(services);
    }

    /// <summary>
    /// The CommunityToolkit source generator turns each attribute into a registration in the body
    /// of this partial method.
    /// </summary>
    [Transient(typeof(MainView))]
    [Transient(typeof(UserBannerView))]
    [Transient(typeof(HomeView))]
    [Transient(typeof(LoginView))]
    [Transient(typeof(TeltetecHomeView))]
    [Transient(typeof(TeltetecGameView))]
    [Transient(typeof(TeltetecCompleteView))]
    [Transient(typeof(CloseTeltetecView))]
    [Transient(typeof(TeltetecExplanationDialogView))]
    [Transient(typeof(TeltetecDecisionReview))]
    [Transient(typeof(AlertView))]
    [Transient(typeof(PromptView))]
    [Transient(typeof(ContentDialogView))]

    [Transient(typeof(SettingsView))]
    [Transient(typeof(SimBrowserView))]
    [Transient(typeof(DrillTableView))]
    [Transient(typeof(DrillsLandingView))]
    [Transient(typeof(BlitzView))]
    [Transient(typeof(LeaderboardDrillsView))]
    [Transient(typeof(CustomDrillsLandingView))]
    [Transient(typeof(CustomDrillsView))]
    [Transient(typeof(FlopFilterView))]
    [Transient(typeof(SaveCustomDrillView))]
    [Transient(typeof(SimResolverProfileDialogView))]
    [Transient(typeof(SaveSolverProfileDialogView))]
    [Transient(typeof(SimResolverRangeDialogView))]
    [Transient(typeof(SimPickerDialogView))]
    [Transient(typeof(BoardCardsDialogView))]
    [Transient(typeof(SizeListDialogView))]
    [Transient(typeof(DrillDayDetailDialogView))]
    [Transient(typeof(ActionTreeDialogView))]
    [Transient(typeof(BoardSolveDialogView))]
    [Transient(typeof(SavedSizingsDialogView))]
#if PENDING_FEATURES // waits until PackStepView, ScenarioStepView, FinalizeStepView, SummaryStepView build (README: Left out of the build)
    [Transient(typeof(PackStepView))]
    [Transient(typeof(ScenarioStepView))]
    [Transient(typeof(FinalizeStepView))]
    [Transient(typeof(SummaryStepView))]
#endif
    [Transient(typeof(FlopFilterDialogView))]
    [Transient(typeof(PreflopHandsDialogView))]
    [Transient(typeof(DrillPosthandView))]
    [Transient(typeof(PaywallView))]
    [Transient(typeof(DrillSummaryView))]
    [Transient(typeof(StackSizeSelectorView))]
    [Transient(typeof(AvatarPickerView))]
    [Transient(typeof(AccountDeletionView))]
    [Transient(typeof(OnboardingStartupView))]
    [Transient(typeof(OnboardingQuestionnaireView))]
    [Transient(typeof(PreflopTrainerView))]

    [Transient(typeof(CreateTeltetecHandView))]
    [Transient(typeof(AddTeltetecDecisionView))]
    [Transient(typeof(ExportTeltetecHandView))]
    [Transient(typeof(TeltetecHandJsonView))]
    [Transient(typeof(TeltetecWidgetView))]
    [Transient(typeof(BlitzWidgetView))]
    [Transient(typeof(PracticeWidgetView))]
    [Transient(typeof(LeaderboardWidgetView))]
    [Transient(typeof(InsightsLandingView))]
    [Transient(typeof(AggregatedReportPageView))]
    [Transient(typeof(DrillInsightsView))]
    [Transient(typeof(DrillHistoryInsightsView))]
    [Transient(typeof(DrillDayDetailView))]
    [Transient(typeof(PlayerInsightsWidgetView))]
    [Transient(typeof(TeltetecHistoryInsightsView))]
#if PENDING_FEATURES // waits until DrillDayDetailPageView builds (README: Left out of the build)
    [Transient(typeof(DrillDayDetailPageView))]
#endif
    private static partial void AddViews(IServiceCollection services);

    /// <summary>
    /// One banner view model is shared by every UserBannerView, even though the view itself is
    /// transient.
    /// </summary>
    [Singleton(typeof(UserBannerViewModel))]
    [Transient(typeof(MainViewModel))]
    [Transient(typeof(HomeViewModel))]
    [Transient(typeof(LoginViewModel))]
    [Transient(typeof(TeltetecHomeViewModel))]
    [Transient(typeof(TeltetecGameViewModel))]
    [Transient(typeof(TeltetecCompleteViewModel))]
    [Transient(typeof(CloseTeltetecViewModel))]

    [Transient(typeof(SettingsViewModel))]
    [Transient(typeof(SimBrowserViewModel))]
    [Transient(typeof(DrillTableViewModel))]
    [Transient(typeof(DrillsLandingViewModel))]
    [Transient(typeof(BlitzViewModel))]
    [Transient(typeof(LeaderboardDrillsViewModel))]
    [Transient(typeof(CustomDrillsLandingViewModel))]
    [Transient(typeof(CustomDrillsViewModel))]
    [Transient(typeof(FlopFilterViewModel))]
    [Transient(typeof(SaveCustomDrillViewModel))]
    [Transient(typeof(PaywallViewModel))]
    [Transient(typeof(DrillSummaryViewModel))]
    [Transient(typeof(StackSizeSelectorViewModel))]
    [Transient(typeof(AvatarPickerViewModel))]
    [Transient(typeof(AccountDeletionViewModel))]
    [Transient(typeof(OnboardingStartupViewModel))]
    [Transient(typeof(OnboardingQuestionnaireViewModel))]
    [Transient(typeof(PreflopTrainerViewModel))]

    [Transient(typeof(CreateTeltetecHandViewModel))]
    [Transient(typeof(AddTeltetecDecisionViewModel))]
    [Transient(typeof(ExportTeltetecHandViewModel))]
    [Transient(typeof(TeltetecHandJsonViewModel))]
    [Transient(typeof(TeltetecWidgetViewModel))]
    [Transient(typeof(BlitzWidgetViewModel))]
    [Transient(typeof(PracticeWidgetViewModel))]
    [Transient(typeof(LeaderboardWidgetViewModel))]
    [Transient(typeof(InsightsLandingViewModel))]
    [Transient(typeof(AggregatedReportPageViewModel))]
    [Transient(typeof(DrillInsightsViewModel))]
    [Transient(typeof(DrillHistoryInsightsViewModel))]
    [Transient(typeof(DrillDayDetailViewModel))]
    [Transient(typeof(PlayerInsightsWidgetViewModel))]
    [Transient(typeof(TeltetecHistoryInsightsViewModel))]
#if PENDING_FEATURES // waits until DrillDayDetailPageViewModel builds (README: Left out of the build)
    [Transient(typeof(DrillDayDetailPageViewModel))]
#endif
    private static partial void AddViewModels(IServiceCollection services);

    [Singleton(typeof(UserSessionManager))]
    [Singleton(typeof(SoundCache), typeof(ISoundCache))]
    [Singleton(typeof(AvatarService))]
    [Singleton(typeof(SubscriptionConnectivityProbe), typeof(ISubscriptionConnectivityProbe))]
    [Singleton(typeof(SubscriptionMutationCoordinator))]

    [Singleton(typeof(CloudSasService))]
    [Singleton(typeof(QuestionnaireService), typeof(IQuestionnaireService))]
    [Singleton(typeof(SimPackResolverService), typeof(ISimResolverService))]
    [Singleton(typeof(CloudTurnRiverSolveService), typeof(ICustomSolveService))]
    [Singleton(typeof(CloudFlopSolveService), typeof(IFlopSolveService))]

    [Transient(typeof(AccountService), typeof(IAccountService))]

    [Transient(typeof(TeltetecManager))]
    [Transient(typeof(TeltetecInboxService))]
    [Transient(typeof(DrillGameFactory))]
    [Transient(typeof(LoginService), typeof(ILoginService))]
    [Transient(typeof(PaywallService))]
#if PENDING_FEATURES // waits until DrillSpotLauncher builds (README: Left out of the build)
    [Transient(typeof(DrillSpotLauncher))]
#endif
    [Transient(typeof(PromoLinkLauncher))]
    [Transient(typeof(SalesApiClient), typeof(ISalesApiClient))]
    [Transient(typeof(AccountPlanService), typeof(IAccountPlanService))]
    [Transient(typeof(SubscriptionMutationsClient), typeof(ISubscriptionMutationsClient))]
    [Transient(typeof(DrillInsightsService), typeof(IDrillInsightsService))]
    [Transient(typeof(TeltetecInsightsService), typeof(ITeltetecInsightsService))]
    [Transient(typeof(DrillHistorySeedService), typeof(IDrillHistorySeedService))]
    private static partial void AddServices(IServiceCollection services);

    private static void AddSettings(IServiceCollection services)
    {
        // Each settings object is the instance held by UserConfig.Settings at first resolution. If
        // UserConfig.Settings is replaced later, these singletons keep the old objects.
        services.AddSingleton<LocalSolverSettings>(_ => UserConfig.Settings.LocalSolver);
        services.AddSingleton<ColorSettings>(_ => UserConfig.Settings.Colors);
        services.AddSingleton<BrowserSettings>(_ => UserConfig.Settings.Browser);
        services.AddSingleton<DrillSettings>(_ => UserConfig.Settings.Drills);
        services.AddSingleton<TeltetecSettings>(_ => UserConfig.Settings.Teltetec);
        services.AddSingleton<AnimationSettings>(_ => UserConfig.Settings.Animation);
        services.AddSingleton<SoundSettings>(_ => UserConfig.Settings.Sound);
        services.AddSingleton<PlayerInsightsSettings>(_ => UserConfig.Settings.PlayerInsights);
    }

    private static void AddHttpClients(IServiceCollection services)
    {
        services.AddTransient<AccessTokenHandler>();
        services.AddTransient<NetworkDebugHandler>();

        services.AddHttpClient();

        // Handlers run outermost first. Because the resilience handler is innermost, a retry
        // re-sends below AccessTokenHandler and the debug handler. Those two see one request per
        // call, not one per attempt.
        services.AddHttpClient("BelrirelAuthenticated", o => o.BaseAddress = GetApiUri())
            .AddNetworkDebugHandler()
            .AddHttpMessageHandler<AccessTokenHandler>()
            .AddPlatformHeaderHandler()
            .AddBelrirelResilienceHandler();

        // No resilience handler and no client timeout here. The standard pipeline's total timeout
        // would cut off long responses, so only the caller's cancellation token ends a stream.
        services.AddHttpClient("BelrirelAuthenticatedStreaming", o =>
            {
                o.BaseAddress = GetApiUri();
                o.Timeout     = System.Threading.Timeout.InfiniteTimeSpan;
            })
            .AddNetworkDebugHandler()
            .AddHttpMessageHandler<AccessTokenHandler>()
            .AddPlatformHeaderHandler();

        // Without a resilience handler each request is sent exactly once. HttpClient's default 100
        // s timeout applies.
        services.AddHttpClient("BelrirelAuthenticatedNoRetry", o => o.BaseAddress = GetApiUri())
            .AddNetworkDebugHandler()
            .AddHttpMessageHandler<AccessTokenHandler>()
            .AddPlatformHeaderHandler();

        services.AddHttpClient("BelrirelAnonymous", o => o.BaseAddress = GetApiUri())
            .AddNetworkDebugHandler()
            .AddPlatformHeaderHandler()
            .AddBelrirelResilienceHandler();

        // No base address is set, so callers must use absolute URIs. Retries come from the
        // Supabase-specific handler, not the app one.
        services.AddHttpClient("SupabaseGotrue")
            .AddNetworkDebugHandler()
            .AddSupabaseResilienceHandler("gotrue");
    }

    private static void AddMemoryCaches(IServiceCollection services)
    {
        // Caches without SizeLimit are unbounded. Where SizeLimit is set, every entry must declare
        // a Size, or adding it throws.
        services.AddKeyedSingleton<IMemoryCache>("PreflopNodeNavigationTreeCache",
            (_, _) => new MemoryCache(new MemoryCacheOptions()));

        // The limit is in whatever units entries report as Size, not a fixed entry count or byte
        // count.
        services.AddKeyedSingleton<IMemoryCache>("LucFileSourceCache",
            (_, _) => new MemoryCache(new MemoryCacheOptions { SizeLimit = 2048 }));

        services.AddKeyedSingleton<IMemoryCache>("SimLibraryCache",
            (_, _) => new MemoryCache(new MemoryCacheOptions()));

        services.AddKeyedSingleton<IMemoryCache>("LeaderboardSimLibraryCache",
            (_, _) => new MemoryCache(new MemoryCacheOptions()));

        // 50 MB size limit.
        services.AddKeyedSingleton<IMemoryCache>("SimDataCache",
            (_, _) => new MemoryCache(new MemoryCacheOptions { SizeLimit = 52_428_800 }));

        // 50 MB size limit.
        services.AddKeyedSingleton<IMemoryCache>("ImageLoaderCache",
            (_, _) => new MemoryCache(new MemoryCacheOptions { SizeLimit = 52_428_800 }));

        services.AddKeyedSingleton<IMemoryCache>("TeltetecCache",
            (_, _) => new MemoryCache(new MemoryCacheOptions { SizeLimit = 10 }));

        services.AddKeyedSingleton<IMemoryCache>("FlopReportCache",
            (_, _) => new MemoryCache(new MemoryCacheOptions { SizeLimit = 256 }));

        services.AddSingleton<PreflopNodeNavigationTreeCache>();
        services.AddSingleton<TeltetecCache>();
        services.AddSingleton<PlanAccessService>();
        // IPlanAccess forwards to the PlanAccessService singleton so both resolve to one instance.
        // Registering the interface against the type would create a second, separately cached
        // instance.
        services.AddSingleton<IPlanAccess>(sp => sp.GetRequiredService<PlanAccessService>());
        services.AddTransient<ImageLoader>();
        services.AddSingleton<AppCacheInvalidator>();
        // Each line adds another IInvalidatableCache. Resolving IEnumerable<IInvalidatableCache>
        // yields all six, while resolving a single one returns only the last registered.
        services.AddSingleton<Belrirel.Ui.Utilities.IInvalidatableCache>(sp => sp.GetRequiredService<PreflopNodeNavigationTreeCache>());
        services.AddSingleton<Belrirel.Ui.Utilities.IInvalidatableCache>(sp => sp.GetRequiredService<TeltetecCache>());
        services.AddSingleton<Belrirel.Ui.Utilities.IInvalidatableCache>(sp => sp.GetRequiredService<PlanAccessService>());
        // IntroOfferEligibilityCache is registered only under this interface, so it cannot be
        // resolved by its own type.
        services.AddSingleton<Belrirel.Ui.Utilities.IInvalidatableCache, IntroOfferEligibilityCache>();
        // These casts throw InvalidCastException if IFlopSolveService or ICustomSolveService is
        // ever mapped to a different implementation. Resolving through the interface reuses the
        // same singleton the solve features use.
        services.AddSingleton<Belrirel.Ui.Utilities.IInvalidatableCache>(sp => (CloudFlopSolveService)sp.GetRequiredService<IFlopSolveService>());
        services.AddSingleton<Belrirel.Ui.Utilities.IInvalidatableCache>(sp => (CloudTurnRiverSolveService)sp.GetRequiredService<ICustomSolveService>());
    }
}
