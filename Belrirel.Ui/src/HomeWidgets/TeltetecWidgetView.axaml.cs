using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;

namespace Belrirel.Ui.Features.HomeWidgets;

public partial class TeltetecWidgetView : HomeWidgetControl
{
    public TeltetecWidgetView()
    {
        // Loads the markup; every panel here binds to TeltetecWidgetViewModel.
        InitializeComponent();
    }
}
