/*
 * Code-behind for the Blitz view; it only loads its XAML.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Blitz;

public partial class BlitzView : UserControl
{
    public BlitzView()
    {
        InitializeComponent();
    }
}
