/*
 * Pause screen for a drill; once the view has loaded, keyboard focus moves to the play-next-hand
 * button.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillPausedView : UserControl
{
    public DrillPausedView()
    {
        InitializeComponent();
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        playNextHandButton.Focus();
    }
}
