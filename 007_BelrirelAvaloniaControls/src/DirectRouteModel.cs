using Avalonia.Controls;
using Belrirel.Ui.Shared.Routing;
using System.ComponentModel;

namespace Belrirel.AvaloniaControls;

public record DirectRouteModel : RouteModel
{
    public Control View { get; init; }
    /// <summary>
    /// Null when the supplied view comes with no view model.
    /// </summary>
    public INotifyPropertyChanged? ViewModel { get; init; }
    
}
