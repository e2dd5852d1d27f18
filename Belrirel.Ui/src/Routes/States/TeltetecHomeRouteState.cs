/*
 * Route-serializable state that holds an optional, nullable Guid and the current home-page step.
 */
using System;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;

namespace Belrirel.Ui.Features.Routes.States;

[RouteSerializable]
public class TeltetecHomeRouteState : RouteState
{
    public Guid? Id { get; set; }
    public TeltetecHomePageSteps CurrentStep { get; set; }
}
