/*
 * Code-behind for an Avalonia user control laid out in markup.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillHistoryView : UserControl
{
    public DrillHistoryView()
    {
        // Builds the markup content; named child controls exist only afterward.
        InitializeComponent();
    }
}
