/*
 * Builds navigation requests as messages: each static factory pairs an endpoint string with a
 * RouteState and a NavigationPlacement, and the public constructor wraps them in a UriRouteModel
 * under the "belrirel" scheme. Variants such as TeltetecHomeFromInsights call an existing factory
 * and swap only the placement through WithPlacement, which goes through the private constructor to
 * keep the route model and external-window flag. Send publishes the message on
 * WeakReferenceMessenger.Default, and RouteNavigatorExtensions lets a navigator consume it
 * directly. Home is the exception: it yields a NavigateBackToRootMessage, not a request.
 */
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls;
using Belrirel.Core.Drills;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Drills.CustomDrills;
using Belrirel.Ui.Features.Drills.LeaderboardDrills;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Shared.Routing;
using Poker.Enums;
using System;

namespace Belrirel.Ui.Features.Shared.Messages;

/// <summary>
/// Carries a "belrirel" route plus a placement. Build it through the static factories so endpoints and
/// placements stay consistent.
/// </summary>
public class NavigationRequestMessage
{

    /// <summary>
    /// RouteModel used by hotlinks to determine view and state to navigate to.
    /// </summary>
    public RouteModel RouteModel { get; }

    /// <summary>
    /// Placement of the page which changes the behaviour of the navigation.
    /// </summary>
    public NavigationPlacement Placement { get; }

    /// <summary>
    /// Unlike RouteModel and Placement this has a public setter, so it can change after
    /// construction; among the factories only DrillTable and SimBrowserFromSpot set it true.
    /// </summary>
    public bool PreferExternalWindow { get; set; } = false;

    /// <summary>
    /// Each read returns a new NavigateBackToRootMessage, a different type from this class, so it
    /// has no RouteModel, Placement or Send.
    /// </summary>
    public static NavigateBackToRootMessage Home => new();

    /// <summary>
    /// The base Teltetec home request uses ReplaceRoot; the two variants below reuse its route and
    /// state and override only the placement.
    /// </summary>
    public static NavigationRequestMessage TeltetecHome(TeltetecHomeRouteState state)
        => new("teltetec-home", state, NavigationPlacement.ReplaceRoot);

    /// <summary>
    /// Same route and state as TeltetecHome. Only the placement changes, to show it inline beside
    /// insights.
    /// </summary>
    public static NavigationRequestMessage TeltetecHomeFromInsights(TeltetecHomeRouteState state)
        => TeltetecHome(state)
            .WithPlacement(NavigationPlacement.Push);

    /// <summary>
    /// ReplaceHistory here instead of ReplaceRoot, with the same endpoint and state object passed
    /// in.
    /// </summary>
    public static NavigationRequestMessage TeltetecHomeAfterGame(TeltetecHomeRouteState state)
        => TeltetecHome(state)
            .WithPlacement(NavigationPlacement.ReplaceHistory);

    public static NavigationRequestMessage TeltetecGame(TeltetecGameRouteState state)
        => new("teltetec", state, NavigationPlacement.Push);

    /// <summary>
    /// Parameterless factories are expression-bodied properties, so every read builds a fresh
    /// message; the target-typed new() creates a plain RouteState because that is the constructor's
    /// parameter type.
    /// </summary>
    public static NavigationRequestMessage Settings => new("settings", new(), NavigationPlacement.ReplaceRoot);

    public static NavigationRequestMessage DrillsLanding => new("drills", new(), NavigationPlacement.ReplaceRoot);
    /// <summary>
    /// With no argument SimLibraryId stays null in the LeaderboardDrillsRouteState.
    /// </summary>
    public static NavigationRequestMessage LeaderboardDrills(Guid? simLibraryId = null) => new(
        "drills-lb", 
        new LeaderboardDrillsRouteState
        {
            SimLibraryId = simLibraryId
        }, NavigationPlacement.ReplaceRoot);
    public static NavigationRequestMessage CustomDrillsLanding =>
        new("custom-drills-landing", new(), NavigationPlacement.ReplaceRoot);
    /// <summary>
    /// Both CustomDrillBuilder overloads target "custom-drills" with Push; this one sets only
    /// StartingStreet, leaving Configuration unset.
    /// </summary>
    public static NavigationRequestMessage CustomDrillBuilder(PreflopOrPostflop? startingStreet = null) => new(
        "custom-drills", 
        new CustomDrillsRouteState
        {
            StartingStreet = startingStreet
        },
        NavigationPlacement.Push);

    /// <summary>
    /// Opens the same builder preloaded with an existing configuration; StartingStreet is not set.
    /// </summary>
    public static NavigationRequestMessage CustomDrillBuilder(DrillConfiguration config) => new(
        "custom-drills",
        new CustomDrillsRouteState { Configuration = config },
        NavigationPlacement.Push);

    public static NavigationRequestMessage PreflopTrainer => new(
        "preflop-trainer",
        new(),
        NavigationPlacement.Push);

    public static NavigationRequestMessage Blitz => new(
        "blitz",
        new(),
        NavigationPlacement.Push);

    /// <summary>
    /// Pushes the drill table and sets the external-window preference to true.
    /// </summary>
    public static NavigationRequestMessage DrillTable(DrillTableRouteState state) => new("drill", state, NavigationPlacement.Push, true);

    /// <summary>
    /// Same "sim-browser" endpoint as SimBrowserFromSpot, but with an empty SimBrowserRouteState
    /// and ReplaceRoot instead of Push.
    /// </summary>
    public static NavigationRequestMessage SimBrowser => new("sim-browser", new SimBrowserRouteState(), NavigationPlacement.ReplaceRoot);

    public static NavigationRequestMessage InsightsLanding => new( "insights-landing", new(), NavigationPlacement.Push);

    public static NavigationRequestMessage DrillInsights => new(
        "insights-drills",
        new(),
        NavigationPlacement.Push);

    public static NavigationRequestMessage DrillHistoryInsights => new(
        "insights-drill-history",
        new(),
        NavigationPlacement.Push);

    public static NavigationRequestMessage TeltetecHistoryInsights => new(
    "insights-teltetec-history",
    new(),
    NavigationPlacement.Push);

    public static NavigationRequestMessage DrillDayDetail(DrillDayDetailRouteState state) => new(
        "insights-drill-day",
        state,
        NavigationPlacement.Push);

    /// <summary>
    /// The report's state carries the sim id and node id; there is no external-window preference.
    /// </summary>
    public static NavigationRequestMessage AggregatedReport(Guid pokerSimId, string nodeId) => new("aggregated-report",
        new AggregatedReportRouteState { PokerSimId = pokerSimId, NodeId = nodeId },
        NavigationPlacement.Push);

    /// <summary>
    /// Optional arguments pass through as null: spotReviewContext goes into the state constructor
    /// and customSolveId into its CustomSolveId property.
    /// </summary>
    public static NavigationRequestMessage SimBrowserFromSpot(
        Guid pokerSimId,
        string nodeId,
        SpotReviewContext? spotReviewContext = null,
        Guid? customSolveId = null)
        => new("sim-browser",
            new SimBrowserRouteState(pokerSimId, nodeId, spotReviewContext)
            {
                CustomSolveId = customSolveId
            }, 
            NavigationPlacement.Push, true);

    /// <summary>
    /// Public, so callers can also build requests without the factories; preferExternalWindow
    /// defaults to false.
    /// </summary>
    public NavigationRequestMessage(
        string endpoint,
        RouteState state,
        NavigationPlacement placement,
        bool preferExternalWindow = false)
    {
        // Every public construction uses the "belrirel" scheme. For example, endpoint "blitz" gives a
        // belrirel route to blitz.
        RouteModel = new UriRouteModel("belrirel", endpoint, state);
        Placement = placement;
        PreferExternalWindow = preferExternalWindow;
    }

    /// <summary>
    /// Takes an existing RouteModel instead of an endpoint and state, so WithPlacement passes the
    /// same RouteModel reference on and no new UriRouteModel is built.
    /// </summary>
    private NavigationRequestMessage(RouteModel routeModel, NavigationPlacement placement, bool preferExternalWindow)
    {
        RouteModel = routeModel;
        Placement = placement;
        PreferExternalWindow = preferExternalWindow;
    }

    /// <summary>Returns a new message identical to this one but with a different placement.</summary>
    public NavigationRequestMessage WithPlacement(NavigationPlacement placement) => new(RouteModel, placement, PreferExternalWindow);

    /// <summary>
    /// Send navigation request through the default messenger.
    /// </summary>
    public void Send() => WeakReferenceMessenger.Default.Send(this);
}
