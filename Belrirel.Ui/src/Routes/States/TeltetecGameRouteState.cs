/*
 * Route-serializable state that names a game by Guid, plus a hand number and a play mode.
 */
using System;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;

namespace Belrirel.Ui.Features.Routes.States;

[RouteSerializable]
public class TeltetecGameRouteState : RouteState
{
    /// <summary>
    /// Because this is required and init-only, it must be set when the object is created.
    /// </summary>
    public required Guid Id { get; init; }

    public int Hand { get; set; }

    public TeltetecPlayMode PlayMode { get; set; }
}
