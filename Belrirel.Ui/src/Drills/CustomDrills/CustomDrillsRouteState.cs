using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;
using Belrirel.Core.Drills;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

[RouteSerializable]
public class CustomDrillsRouteState : RouteState
{
    /// <summary>
    /// Kept out of route serialization; null when the builder starts without a configuration
    /// (CustomDrillBuilder(startingStreet)).
    /// </summary>
    [RouteIgnore]
    public DrillConfiguration? Configuration { get; init; }

    // Optional override for drill starting street
    [RouteIgnore(RouteIgnore.Always)]
    public PreflopOrPostflop? StartingStreet { get; set; }
}
