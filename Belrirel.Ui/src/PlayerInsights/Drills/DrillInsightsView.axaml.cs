/*
 * Avalonia user control whose constructor only loads the layout declared in its XAML.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillInsightsView : UserControl
{
    public DrillInsightsView()
    {
        // Controls declared in the XAML exist only after this call builds the visual tree.
        InitializeComponent();
    }
}
