/*
 * Window that exposes its named navigator control as Router, forwards direct navigation requests
 * to it, and disposes the presentation scope attached to it when it unloads.
 */
using Avalonia.Interactivity;
using System.Runtime.ExceptionServices;
namespace Belrirel.AvaloniaControls;

public partial class RoutedWindow : Window
{
#pragma warning disable CA2252 // This API requires opting into preview features
    public RouteContainer Router { get; }
#pragma warning restore CA2252 // This API requires opting into preview features

    public RoutedWindow()
    {
        InitializeComponent();

        // The navigator field is assigned inside InitializeComponent, so this assignment must
        // follow that call.
        Router = navigator;
    }

    public Task NavigateTo(DirectRouteModel routeModel, NavigationPlacement placement, CancellationToken token = default)
        => navigator.TryDirectNavigateTo(routeModel, placement, token);

    protected override void OnUnloaded(RoutedEventArgs e)
    {
        base.OnUnloaded(e);

        try
        {
            // Only a scope that implements IDisposable is disposed; any other scope is left as it
            // is.
            if (PresentationScope.GetScope(this) is IDisposable disposable)
                disposable.Dispose();
        }
        catch (Exception ex)
        {
            // Rethrows the caught exception with its original stack trace kept.
            ExceptionDispatchInfo.Throw(ex);
        }
    }
}
