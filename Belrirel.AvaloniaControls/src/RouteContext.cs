/*
 * Holds a route name with its model, view and view model together.
 */
using System.ComponentModel;
using Avalonia.Controls;
using Belrirel.Ui.Shared.Routing;

namespace Belrirel.AvaloniaControls;

internal record RouteContext(
	string Route,
	RouteModel Model,
	Control View,
	INotifyPropertyChanged ViewModel
);
