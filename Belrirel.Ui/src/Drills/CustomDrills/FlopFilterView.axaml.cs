using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class FlopFilterView : UserControl
{
    public FlopFilterView()
    {
        InitializeComponent();
    }
}
