/*
 * Route-serializable navigation state that carries a single integer day number.
 */
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;

namespace Belrirel.Ui.Features.Routes.States;

[RouteSerializable]
public class DrillDayDetailRouteState : RouteState
{
    public int DateDayNumber { get; set; }
}
