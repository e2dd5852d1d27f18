/*
 * Avalonia user control that builds its visual tree from markup on construction.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Features.SimResolver;

public partial class CustomSizeSolveView : UserControl
{
    public CustomSizeSolveView()
    {
        InitializeComponent();
    }
}
