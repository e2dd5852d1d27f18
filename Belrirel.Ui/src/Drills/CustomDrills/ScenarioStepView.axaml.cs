/*
 * Avalonia code-behind whose constructor only loads the control's XAML-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class ScenarioStepView : UserControl
{
    public ScenarioStepView()
    {
        InitializeComponent();
    }
}
