/*
 * Avalonia user control whose constructor only loads its XAML-declared content.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimResolver;

public partial class SimResolverRangeDialogView : UserControl
{
    public SimResolverRangeDialogView()
    {
        InitializeComponent();
    }
}
