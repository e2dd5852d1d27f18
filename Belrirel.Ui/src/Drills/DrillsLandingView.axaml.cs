/*
 * Avalonia user control whose constructor loads its markup-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Platform;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillsLandingView : UserControl
{
    public DrillsLandingView()
    {
        InitializeComponent();
    }
}
