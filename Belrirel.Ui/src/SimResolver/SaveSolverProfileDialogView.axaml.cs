/*
 * Dialog view that, once shown, puts keyboard focus in the name field.
 */
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimResolver;

public partial class SaveSolverProfileDialogView : UserControl
{
    public SaveSolverProfileDialogView()
    {
        InitializeComponent();
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        NameField.Focus();
        // Selecting everything lets typing replace any existing name.
        NameField.SelectAll();
    }
}
