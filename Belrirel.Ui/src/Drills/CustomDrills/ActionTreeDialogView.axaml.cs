/*
 * Code-behind that loads the dialog's XAML markup when the control is constructed.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class ActionTreeDialogView : UserControl
{
    public ActionTreeDialogView()
    {
        InitializeComponent();
    }
}
