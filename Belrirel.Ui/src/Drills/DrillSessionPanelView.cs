/*
 * Avalonia user control whose constructor builds its layout from the paired XAML markup.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillSessionPanelView : UserControl
{
    public DrillSessionPanelView()
    {
        this.InitializeComponent();
    }
}
