using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Features.Routes;

/// <summary>
/// Route handler that launches drill spot modals and paywall promos for belrirel:// URLs.
/// </summary>
public sealed class BelrirelUriRouteHandler : UriRouteHandler
{
    private readonly IServiceProvider _serviceProvider;

    public BelrirelUriRouteHandler(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
        RegisterRoutes();
        RegisterRouteTypeInfos();
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Belrirel.Ui.Generators.PageRouteGenerator", "1.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    private void RegisterRouteTypeInfos()
    {
        this.RegisterRouteTypeInfo(global::Belrirel.Ui.Features.Routes.RouteStateSerializers.RouteState);
        this.RegisterRouteTypeInfo(global::Belrirel.Ui.Features.Routes.RouteStateSerializers.TeltetecGameRouteState);
        this.RegisterRouteTypeInfo(global::Belrirel.Ui.Features.Routes.RouteStateSerializers.TeltetecHomeRouteState);
        this.RegisterRouteTypeInfo(global::Belrirel.Ui.Features.Routes.RouteStateSerializers.CustomDrillsRouteState);
        this.RegisterRouteTypeInfo(global::Belrirel.Ui.Features.Routes.RouteStateSerializers.DrillTableRouteState);
        this.RegisterRouteTypeInfo(global::Belrirel.Ui.Features.Routes.RouteStateSerializers.LeaderboardDrillsRouteState);
        this.RegisterRouteTypeInfo(global::Belrirel.Ui.Features.Routes.RouteStateSerializers.DrillDayDetailRouteState);
        this.RegisterRouteTypeInfo(global::Belrirel.Ui.Features.Routes.RouteStateSerializers.AggregatedReportRouteState);
        this.RegisterRouteTypeInfo(global::Belrirel.Ui.Features.Routes.RouteStateSerializers.SimBrowserRouteState);
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Belrirel.Ui.Generators.PageRouteGenerator", "1.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    private void RegisterRoutes()
    {
        this.RegisterRoute<global::Belrirel.Ui.Features.Teltetec.TeltetecGameViewModel, global::Belrirel.Ui.Features.Teltetec.TeltetecGameView, global::Belrirel.Ui.Features.Routes.States.TeltetecGameRouteState>("teltetec");
        this.RegisterRoute<global::Belrirel.Ui.Features.Teltetec.TeltetecHomeViewModel, global::Belrirel.Ui.Features.Teltetec.TeltetecHomeView, global::Belrirel.Ui.Features.Routes.States.TeltetecHomeRouteState>("teltetec-home");
        this.RegisterRoute<global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsViewModel, global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsView, global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsRouteState>("custom-drills");
        this.RegisterRoute<global::Belrirel.Ui.Features.Blitz.BlitzViewModel, global::Belrirel.Ui.Features.Blitz.BlitzView, global::Belrirel.Ui.Shared.Routing.RouteState>("blitz");
        this.RegisterRoute<global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsLandingViewModel, global::Belrirel.Ui.Features.Drills.CustomDrills.CustomDrillsLandingView, global::Belrirel.Ui.Shared.Routing.RouteState>("custom-drills-landing");
        this.RegisterRoute<global::Belrirel.Ui.Features.Drills.DrillsLandingViewModel, global::Belrirel.Ui.Features.Drills.DrillsLandingView, global::Belrirel.Ui.Shared.Routing.RouteState>("drills");
        this.RegisterRoute<global::Belrirel.Ui.Features.Drills.DrillTableViewModel, global::Belrirel.Ui.Features.Drills.DrillTableView, global::Belrirel.Ui.Features.Drills.DrillTableRouteState>("drill");
        this.RegisterRoute<global::Belrirel.Ui.Features.Drills.LeaderboardDrills.LeaderboardDrillsViewModel, global::Belrirel.Ui.Features.Drills.LeaderboardDrills.LeaderboardDrillsView, global::Belrirel.Ui.Features.Drills.LeaderboardDrills.LeaderboardDrillsRouteState>("drills-lb");
        this.RegisterRoute<global::Belrirel.Ui.Features.Home.HomeViewModel, global::Belrirel.Ui.Features.Home.HomeView, global::Belrirel.Ui.Shared.Routing.RouteState>("home");
        this.RegisterRoute<global::Belrirel.Ui.Features.Onboarding.OnboardingQuestionnaireViewModel, global::Belrirel.Ui.Features.Onboarding.OnboardingQuestionnaireView, global::Belrirel.Ui.Shared.Routing.RouteState>("onboarding-questionnaire");
        this.RegisterRoute<global::Belrirel.Ui.Features.PlayerInsights.InsightsLandingViewModel, global::Belrirel.Ui.Features.PlayerInsights.InsightsLandingView, global::Belrirel.Ui.Shared.Routing.RouteState>("insights-landing");
        this.RegisterRoute<global::Belrirel.Ui.Features.Reports.AggregatedReportPageViewModel, global::Belrirel.Ui.Features.Reports.AggregatedReportPageView, global::Belrirel.Ui.Features.Routes.States.AggregatedReportRouteState>("aggregated-report");
        this.RegisterRoute<global::Belrirel.Ui.Features.PlayerInsights.Drills.DrillHistoryInsightsViewModel, global::Belrirel.Ui.Features.PlayerInsights.Drills.DrillHistoryInsightsView, global::Belrirel.Ui.Shared.Routing.RouteState>("insights-drill-history");
        this.RegisterRoute<global::Belrirel.Ui.Features.PlayerInsights.Drills.DrillInsightsViewModel, global::Belrirel.Ui.Features.PlayerInsights.Drills.DrillInsightsView, global::Belrirel.Ui.Shared.Routing.RouteState>("insights-drills");
        this.RegisterRoute<global::Belrirel.Ui.Features.PlayerInsights.Teltetec.TeltetecHistoryInsightsViewModel, global::Belrirel.Ui.Features.PlayerInsights.Teltetec.TeltetecHistoryInsightsView, global::Belrirel.Ui.Shared.Routing.RouteState>("insights-teltetec-history");
#if PENDING_FEATURES // waits until DrillDayDetailPageViewModel builds (README: Left out of the build)
        this.RegisterRoute<global::Belrirel.Ui.Features.PlayerInsights.Drills.DrillDayDetailPageViewModel, global::Belrirel.Ui.Features.PlayerInsights.Drills.DrillDayDetailPageView, global::Belrirel.Ui.Features.Routes.States.DrillDayDetailRouteState>("insights-drill-day");
#endif
        this.RegisterRoute<global::Belrirel.Ui.Features.PreflopTrainer.PreflopTrainerViewModel, global::Belrirel.Ui.Features.PreflopTrainer.PreflopTrainerView, global::Belrirel.Ui.Shared.Routing.RouteState>("preflop-trainer");
        this.RegisterRoute<global::Belrirel.Ui.Features.Settings.SettingsViewModel, global::Belrirel.Ui.Features.Settings.SettingsView, global::Belrirel.Ui.Shared.Routing.RouteState>("settings");
        this.RegisterRoute<global::Belrirel.Ui.Features.SimBrowser.SimBrowserViewModel, global::Belrirel.Ui.Features.SimBrowser.SimBrowserView, global::Belrirel.Ui.Features.Routes.States.SimBrowserRouteState>("sim-browser");
        this.RegisterRoute<global::Belrirel.Ui.Features.UserLogin.LoginViewModel, global::Belrirel.Ui.Features.UserLogin.LoginView, global::Belrirel.Ui.Shared.Routing.RouteState>("login");
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Belrirel.Ui.Generators.PageRouteGenerator", "1.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    private void RegisterRoute<TViewModel, TView, TState>(global::System.String endpoint, params global::System.String[] aliases)
        where TViewModel : class, global::System.ComponentModel.INotifyPropertyChanged
        where TView : global::Avalonia.Controls.Control
        where TState : global::Belrirel.Ui.Shared.Routing.RouteState
    {
        // One factory per endpoint, built from the service provider and tied to that route's state
        // type.
        var routeFactory = new global::Belrirel.Ui.Shared.Routing.IocRouteFactory<TViewModel, TView>(endpoint, this._serviceProvider, typeof(TState));
        // No registration passes aliases, so each route currently answers only to its endpoint
        // name.
        this.RegisterEndpoint<TState>(endpoint);
        this.RegisterRouteFactory(routeFactory);
    }

    public override bool TryHandleAction(string route)
    {
        // Relative or malformed strings are never handled here.
        if (!Uri.TryCreate(route, UriKind.Absolute, out var uri))
        {
            return false;
        }

        // Drill spot links are checked before promo hosts, so a URI that DrillSpotSpec accepts
        // never reaches the promo lookup.
#if PENDING_FEATURES // waits until DrillSpotSpec, DrillSpotLauncher build (README: Left out of the build)
        if (DrillSpotSpec.IsDrillSpot(uri))
        {
            // Launchers are resolved per link from the service provider, not held by the handler.
            var launcher = _serviceProvider.GetRequiredService<DrillSpotLauncher>();
            // Posted to the UI thread and not awaited; true means the launch is queued, and any
            // later failure inside LaunchAsync never reaches this caller.
            Avalonia.Threading.Dispatcher.UIThread.Post(() => _ = launcher.LaunchAsync(uri));
            return true;
        }
#endif

        if (TryGetPromoLaunchMode(uri, out var mode))
        {
            var launcher = _serviceProvider.GetRequiredService<PromoLinkLauncher>();
            // Same pattern as drill spots: queued on the UI thread, with the result reported
            // before the paywall opens.
            Avalonia.Threading.Dispatcher.UIThread.Post(() => _ = launcher.LaunchAsync(mode));
            return true;
        }

        return false;
    }

    internal static bool TryGetPromoLaunchMode(Uri uri, out PaywallLaunchMode mode)
    {
        // Mode stays at its default whenever this returns false, so callers must check the result.
        mode = default;
        if (uri.Scheme != "belrirel")
        {
            return false;
        }

        switch (uri.Host)
        {
            case "promo-trial":
                mode = PaywallLaunchMode.TrialAtRegularPrice;
                return true;
            case "promo-trial-sale":
                mode = PaywallLaunchMode.TrialWithSale;
                return true;
            default:
                return false;
        }
    }
}
