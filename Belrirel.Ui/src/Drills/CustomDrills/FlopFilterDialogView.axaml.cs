/*
 * Loads the XAML layout of the flop filter dialog and holds no other logic.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class FlopFilterDialogView : UserControl
{
    public FlopFilterDialogView()
    {
        InitializeComponent();
    }
}
