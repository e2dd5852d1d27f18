/*
 * Route state for leaderboard drills, marked RouteSerializable, holding an optional SimLibraryId.
 */
using Belrirel.Ui.Shared.Routing;
using Belrirel.Ui.Shared.Routing.Serialization;

namespace Belrirel.Ui.Features.Drills.LeaderboardDrills;

[RouteSerializable]
public class LeaderboardDrillsRouteState : RouteState
{
    public Guid? SimLibraryId { get; init; }
}
