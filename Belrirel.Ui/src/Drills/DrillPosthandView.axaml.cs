/*
 * Code-behind for a drill view that, once loaded, gives keyboard focus to the next-hand button,
 * but only while that button is visible.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillPosthandView : UserControl
{
    public DrillPosthandView()
    {
        InitializeComponent();
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        if (playNextHandButton.IsVisible)
        {
            playNextHandButton.Focus();
        }
    }
}
