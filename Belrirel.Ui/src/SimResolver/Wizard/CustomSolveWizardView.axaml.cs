using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

/// <summary>Hosts the custom-solve wizard's current step, bound to <see cref="CustomSolveWizardViewModel"/>.</summary>
public partial class CustomSolveWizardView : UserControl
{
    public CustomSolveWizardView()
    {
        InitializeComponent();
    }
}
