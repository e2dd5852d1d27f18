/*
 * Avalonia code-behind whose constructor loads the control's paired XAML layout.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimResolver;

public partial class SavedSizingsDialogView : UserControl
{
    public SavedSizingsDialogView()
    {
        InitializeComponent();
    }
}
