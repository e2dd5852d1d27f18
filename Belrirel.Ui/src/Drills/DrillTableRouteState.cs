using Belrirel.Core.Drills;
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Only RotationConfigurations and ReplaySnapshot carry RouteIgnore, so neither travels in the URI. Both are
/// nullable, so code reading this state must handle either being null. A null rotation list means a
/// single configuration is used.
/// </summary>
[RouteSerializable]
public class DrillTableRouteState : RouteState
{
    /// <summary>
    /// The type of drill to be run.
    /// </summary>
    public required DrillType DrillType { get; set; }

    /// <summary>
    /// The drill configuration.
    /// </summary>
    public required DrillConfiguration Configuration { get; set; }

    /// <summary>
    /// The drill configurations for a rotation set. If not set, we default to a single configuration rotation only.
    /// </summary>
    [RouteIgnore(RouteIgnore.Always)]
    public List<DrillConfiguration>? RotationConfigurations { get; set; }

    /// <summary>
    /// The behavior for the opponent bot.
    /// </summary>
    public OpponentDrillBehavior OpponentDrillBehavior { get; set; }

    /// <summary>
    /// The session configuration.
    /// </summary>
    public DrillSessionConfiguration? SessionConfiguration { get; set; }

    /// <summary>
    /// The replay snapshot to be used for the drill. This is used when replaying a drill from a previous session.
    /// </summary>
    [RouteIgnore(RouteIgnore.Always)]
    public DrillReplaySnapshot? ReplaySnapshot { get; set; }
}
