/*
 * Defines an empty Avalonia user control that adds no behavior beyond UserControl.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.HomeWidgets;

public class HomeWidgetControl : UserControl
{
    public HomeWidgetControl()
    {
    }
}
