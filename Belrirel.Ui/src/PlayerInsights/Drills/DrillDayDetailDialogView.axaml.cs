using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// Code-behind for the day-detail drawer.
/// </summary>
public partial class DrillDayDetailDialogView : UserControl
{
    public DrillDayDetailDialogView()
    {
        // Loads the drawer's markup, whose bindings are compiled against
        // DrillDayDetailDialogViewModel.
        InitializeComponent();
    }
}
