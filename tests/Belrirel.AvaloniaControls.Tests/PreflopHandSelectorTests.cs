/*
 * Checks that the hand selector matrix ignores a right click, and that a left click adds the
 * cell's combo group to the bound SelectedComboGroups collection. With labels off, the cells fill
 * the whole 260 px control.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;

namespace Belrirel.AvaloniaControls.Tests;

public class PreflopHandSelectorTests
{
    [AvaloniaFact]
    public void A_right_click_on_a_cell_leaves_the_selection_and_a_left_click_selects_the_cell()
    {
        var selected = new ObservableCollection<string>();
        var matrix = new PreflopHandSelectorBase { Width = 260, Height = 260, ShowLabels = false, SelectedComboGroups = selected };
        var window = new Window { Width = 260, Height = 260, Content = matrix };
        window.Show();

        // 13 cells of 20 px: AKs is the first row's second cell.
        window.MouseDown(new Point(30, 10), MouseButton.Right);
        window.MouseUp(new Point(30, 10), MouseButton.Right);
        // The right press and release together leave the collection untouched.
        Assert.Empty(selected);

        window.MouseDown(new Point(30, 10), MouseButton.Left);
        window.MouseUp(new Point(30, 10), MouseButton.Left);
        Assert.Equal(["AKs"], selected);
    }
}
