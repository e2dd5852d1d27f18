/*
 * Avalonia user control whose constructor loads its AXAML-declared layout.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Desktop.Views.Train;

public partial class CustomDrillView : UserControl
{
    public CustomDrillView()
    {
        // Builds the child controls declared in the paired markup.
        InitializeComponent();
    }
}
