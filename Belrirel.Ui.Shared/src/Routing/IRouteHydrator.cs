/*
 * Checks whether a RouteState can be rehydrated, and rehydrates it asynchronously.
 */
using System.Threading.Tasks;

namespace Belrirel.Ui.Shared.Routing
{
    public interface IRouteHydrator
    {
        bool CanRehydrate(RouteState state);

        ValueTask Rehydrate(RouteState state);
    }
}
