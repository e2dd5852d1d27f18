/*
 * Declares a route on a class: its endpoint, route state type and view type, plus an optional
 * router type and route name. AllowMultiple lets one class carry several routes.
 */
namespace Belrirel.Ui.Shared.Routing;

[AttributeUsage(
    AttributeTargets.Class,
    AllowMultiple = true,
    Inherited = false)]
public sealed class PageRouteAttribute : Attribute
{
    public string Endpoint { get; }
    public Type RouteStateType { get; }
    public Type ViewType { get; }
    
    public Type? RouterType { get; }
    public string? RouteName { get;  }

    public PageRouteAttribute(string endpoint, Type routeStateType, Type viewType, Type? routerType = null, string? routeName = null)
    {
        Endpoint = endpoint;
        RouteStateType = routeStateType;
        ViewType = viewType;
        RouterType = routerType;
        RouteName = routeName;
    }
}
