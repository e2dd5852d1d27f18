/*
 * Lets an IRouteNavigator accept a NavigationRequestMessage by unpacking its route model and
 * placement.
 */
using Belrirel.AvaloniaControls;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.Shared.Messages;

public static class RouteNavigatorExtensions
{
    /// <summary>
    /// Only RouteModel, Placement and the token are passed; PreferExternalWindow is not forwarded.
    /// </summary>
    public static Task<NavigationResult> TryNavigateTo(this IRouteNavigator navigator, NavigationRequestMessage message, CancellationToken token = default)
        => navigator.TryNavigateTo(message.RouteModel, message.Placement, token);
}
