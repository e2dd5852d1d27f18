/*
 * Code-behind for the blitz home widget, loading its markup through InitializeComponent.
 */
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Features.HomeWidgets;

public partial class BlitzWidgetView : HomeWidgetControl
{
    public BlitzWidgetView()
    {
        InitializeComponent();
    }
}
