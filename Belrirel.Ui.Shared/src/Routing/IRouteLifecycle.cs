/*
 * Route lifecycle callbacks. Creation is synchronous and the others return ValueTask. Only
 * created, dismissing and presenting take a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Shared.Routing
{
    public interface IRouteLifecycle
    {
        void OnRouteCreated(CancellationToken token = default);

        ValueTask OnRouteDismissing(CancellationToken token = default);

        ValueTask OnRoutePresenting(bool isFirstPresent, CancellationToken token = default);

        ValueTask OnRouteDismissed();

        ValueTask OnRoutePresented(bool isFirstPresent);

        ValueTask OnRouteReleased();
    }
}
