using Belrirel.Ui.Shared.Routing;

namespace Belrirel.AvaloniaControls;

/// <summary>Navigation that a route container offers the pages it shows.</summary>
public interface IRouteNavigator
{
    Task<NavigationResult> TryNavigateTo(RouteModel routeModel, NavigationPlacement placement, CancellationToken token = default);

    Task<NavigationResult> TryNavigateBack(bool skipTransition = false, CancellationToken token = default);
}

/// <summary>A page view model that wants the navigator of the container showing it.</summary>
public interface IRouteNavigatorAware
{
    void AttachNavigator(IRouteNavigator navigator);
}
