/*
 * Avalonia user control whose code-behind only loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimResolver;

public partial class CustomSizeSolveView : UserControl
{
    public CustomSizeSolveView()
    {
        InitializeComponent();
    }
}
