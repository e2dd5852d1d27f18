using Avalonia.Controls;
using Belrirel.Ui.Shared.Routing;
using System.ComponentModel;

namespace Belrirel.AvaloniaControls;

/// <param name="ViewModel">Null when the supplied view comes with no view model.</param>
public record DirectRouteModel(Control View, INotifyPropertyChanged? ViewModel)
    : RouteModel(View.GetType().Name, new RouteState());
