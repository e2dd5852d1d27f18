/*
 * Event data for RouteContainer's navigation-changed routed event, carrying the route models from
 * before and after the change.
 */
using Avalonia.Interactivity;
using Belrirel.Ui.Shared.Routing;

namespace Belrirel.AvaloniaControls;

public class NavigationChangedEventArgs : RoutedEventArgs
{
    public required RouteModel OldRouteModel { get; init; }
    public required RouteModel NewRouteModel { get; init; }

    public NavigationChangedEventArgs()
    {
        RoutedEvent = RouteContainer.NavigationChangedEvent;
    }
}
