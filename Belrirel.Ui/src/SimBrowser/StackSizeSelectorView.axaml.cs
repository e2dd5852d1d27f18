/*
 * Dialog content view whose constructor loads its layout from the paired Avalonia markup.
 */
using Avalonia.Controls;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class StackSizeSelectorView : DialogContent
{
    public StackSizeSelectorView()
    {
        InitializeComponent();
    }
}
