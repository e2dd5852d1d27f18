/*
 * Hosts a styled Navigator property holding a RouteContainer and answers back requests by
 * navigating that container back when it can.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Main;

public partial class SideNavigation : UserControl
{
    public static readonly StyledProperty<RouteContainer> NavigatorProperty =
        AvaloniaProperty.Register<SideNavigation, RouteContainer>("Navigator");

    public RouteContainer Navigator
    {
        get => GetValue(NavigatorProperty);
        set => SetValue(NavigatorProperty, value);
    }

    public SideNavigation()
    {
        InitializeComponent();
    }

    private async void BackRequested(object sender, RoutedEventArgs e)
    {
        // Leaves the event unhandled when there is no navigator or no back history, so other
        // handlers can still act.
        if (Navigator is null || !RouteContainer.GetCanGoBack(Navigator))
            return;

        // Set before the await, because routing continues once the async handler yields.
        e.Handled = true;
        await Navigator.TryNavigateBack();
    }
}
