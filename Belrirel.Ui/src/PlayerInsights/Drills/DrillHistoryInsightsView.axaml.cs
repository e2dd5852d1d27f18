/*
 * Avalonia user control whose constructor builds its layout from the paired markup.
 */
using Avalonia.Controls;
using Avalonia.Media;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillHistoryInsightsView : UserControl
{
    public DrillHistoryInsightsView()
    {
        InitializeComponent();
    }
}
