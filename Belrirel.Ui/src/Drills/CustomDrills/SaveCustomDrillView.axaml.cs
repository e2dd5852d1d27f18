/*
 * Once the view is loaded, puts keyboard focus in the drill name box and selects its text, so
 * typing replaces it.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class SaveCustomDrillView : UserControl
{
    public SaveCustomDrillView()
    {
        InitializeComponent(true);
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // Done on load, when the box is in the visual tree and can take focus.
        drillNameInput.Focus();
        drillNameInput.SelectAll();
    }
}
