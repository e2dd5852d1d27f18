/*
 * Code-behind for an Avalonia user control that only loads its XAML-defined layout.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

public partial class WizardPlayersStepView : UserControl
{
    public WizardPlayersStepView()
    {
        InitializeComponent();
    }
}
