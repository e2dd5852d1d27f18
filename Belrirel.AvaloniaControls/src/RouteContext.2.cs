/*
 * Immutable record pairing a route and its model with their view and view model.
 */
using System.ComponentModel;
using Belrirel.Ui.Shared.Routing;

namespace Belrirel.AvaloniaControls;

internal record RouteContext(
    string Route,
    RouteModel Model,
    Control View,
    INotifyPropertyChanged ViewModel);
