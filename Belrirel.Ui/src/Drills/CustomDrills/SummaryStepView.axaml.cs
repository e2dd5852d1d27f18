/*
 * Avalonia user control whose code-behind only loads the layout declared in its markup.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class SummaryStepView : UserControl
{
    public SummaryStepView()
    {
        // Builds the markup-declared content; without this call the control renders empty.
        InitializeComponent();
    }
}
