/*
 * Avalonia user control whose constructor builds its UI from the paired XAML markup.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillDecisionDetailView : UserControl
{
    public DrillDecisionDetailView()
    {
        InitializeComponent();
    }
}
