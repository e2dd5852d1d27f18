using System;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;

namespace Belrirel.Ui.Features.Routes.States;

/// <summary>
/// Both fields default to null, so a bare instance leaves the sim scope unset, which is the
/// production case described below.
/// </summary>
[RouteSerializable]
public class AggregatedReportRouteState : RouteState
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
}
