using Avalonia.Controls;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// Training-day detail.
/// </summary>
public partial class DrillDayDetailView : UserControl
{
    public DrillDayDetailView()
    {
        // Loads the XAML layout; named controls exist only after this runs.
        InitializeComponent();
    }
}
