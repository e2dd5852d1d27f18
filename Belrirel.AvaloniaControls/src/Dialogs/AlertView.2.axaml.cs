/*
 * Code-behind for the alert dialog view, which only loads its markup.
 */
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls.Dialogs;

public partial class AlertView : DialogContent
{
    public AlertView()
    {
        InitializeComponent();
    }
}
