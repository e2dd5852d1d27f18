/*
 * Avalonia user control whose code-behind adds no behaviour beyond building its markup-defined
 * layout.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.SimResolver.Wizard;

public partial class WizardReviewStepView : UserControl
{
    /// <summary>
    /// InitializeComponent must run in the constructor so the markup's controls exist before use.
    /// </summary>
    public WizardReviewStepView() => InitializeComponent();
}
