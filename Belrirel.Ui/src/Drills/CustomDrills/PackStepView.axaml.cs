/*
 * Code-behind for a user control that only loads its markup-defined layout when constructed.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class PackStepView : UserControl
{
    public PackStepView()
    {
        InitializeComponent();
    }
}
