/*
 * Avalonia user control whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

public partial class WizardAdvancedView : UserControl
{
    public WizardAdvancedView() => InitializeComponent();
}
