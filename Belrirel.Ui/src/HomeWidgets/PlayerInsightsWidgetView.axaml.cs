/*
 * Code-behind for an Avalonia user control whose content comes from XAML.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.HomeWidgets;


public partial class PlayerInsightsWidgetView: UserControl
{
    public PlayerInsightsWidgetView()
    {
        // Loads the paired XAML markup into this control.
        InitializeComponent();
    }
}
