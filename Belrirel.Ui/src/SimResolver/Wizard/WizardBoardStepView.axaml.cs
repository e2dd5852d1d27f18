/*
 * Avalonia user control whose content is defined entirely by its paired markup.
 */
using Avalonia.Controls;
namespace Belrirel.Ui.Features.SimResolver.Wizard;

public partial class WizardBoardStepView : UserControl
{
    public WizardBoardStepView()
    {
        // Builds the child controls from the paired markup; without it the control stays empty.
        InitializeComponent();
    }
}
