using System;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;
using Poker.Enums;

namespace Belrirel.Ui.Features.Routes.States;

/// <summary>
/// Spot-review context threaded in from a Report — when the user
/// navigates from a branch / subgroup row into SimBrowser, this carries
/// the hero's specific combo, position, and the "full line" node ID so
/// the matching sim auto-picks the right next node and surfaces an
/// amber pill that lets the user unpin it and walk the rest of the root.
///
/// Mirrors the Teltetec "replay this deal in sim" flow but for any fixed
/// hand spot rather than a randomised deal.
///
/// Kept as a nested record (no [RouteSerializable]) so the existing
/// SimBrowserRouteState deserializer is unaffected and we don't have to
/// migrate any persisted nav state — the route simply ignores the
/// field when absent.
/// </summary>
public record SpotReviewContext(string HeroHand, AbsolutePosition HeroPosition, string FullLineNodeId);

[RouteSerializable]
public class SimBrowserRouteState : RouteState
{
    /// <summary>
    /// Kept null in prod. Can populate for dev to expedite testing.
    /// REASON: Reports are best viewed across multiple sims.
    ///         Changing the sim scope is just for testing how
    ///         mixed sims look across reports.
    /// </summary>
    public Guid? PokerSimId { get; set; }
    /// <summary>
    /// Kept null in prod. Can populate for dev to expedite testing.
    /// REASON: Reports are best viewed across multiple sims.
    ///         Changing the sim scope is just for testing how
    ///         mixed sims look across reports.
    /// </summary>
    public string? NodeId { get; set; }
    /// <summary>
    /// Optional inbound spot-review context. When present, the matching
    /// sim auto-pins the specified hand and flags the spot for review.
    /// </summary>
    public SpotReviewContext? SpotReview { get; set; }

    /// <summary>
    /// Not restored when a route is deserialized, so a revived route always starts with
    /// CustomSolveId null.
    /// </summary>
    [RouteIgnore(RouteIgnore.Always)]
    public Guid? CustomSolveId { get; set; }

    /// <summary>
    /// Declaring the other constructor removes the implicit one; this keeps parameterless
    /// construction and object initializers working.
    /// </summary>
    public SimBrowserRouteState() { }

    /// <summary>
    /// nodeId is non-nullable here even though NodeId accepts null; SpotReview stays null unless a
    /// context is passed.
    /// </summary>
    public SimBrowserRouteState(Guid? pokerSimIdId, string nodeId,
        SpotReviewContext? spotReviewContext = null)
    {
        PokerSimId = pokerSimIdId;
        NodeId = nodeId;
        SpotReview = spotReviewContext;
    }
}
