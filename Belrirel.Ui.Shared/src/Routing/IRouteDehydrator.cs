/*
 * Pairs a generic capability check with a generic method that returns a RouteState of the caller's
 * chosen type.
 */
namespace Belrirel.Ui.Shared.Routing
{
    public interface IRouteDehydrator
    {
        bool CanDehydrate<TRouteState>() where TRouteState : RouteState;

        TRouteState Dehydrate<TRouteState>()
            where TRouteState : RouteState;
    }
}
