using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.AvaloniaTheme;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Features.SimBrowser;

namespace Belrirel.Ui.Sims.Tests;

public class SimPickerTests
{
    /// <summary>
    /// One library per call, with one sim for each stack given, each holding only that starting
    /// stack.
    /// </summary>
    static SimLibrary Library(string format, string name, int tableSize, string rake, params float[] stacks)
    {
        var library = new SimLibrary { Id = Guid.NewGuid(), Name = name, GameFormatName = format, TableSize = tableSize, RakeName = rake };
        foreach (var stack in stacks)
            library.PokerSims.Add(new PokerSim { Id = Guid.NewGuid(), SimLibraryId = library.Id, TableSize = tableSize, RakeName = rake, StartingStacksInBb = [stack] });
        return library;
    }

    /// <summary>
    /// Clicks through the window's pointer input at the control's centre, so hit testing and
    /// handlers run as they would for a user. RunJobs then flushes queued UI work before anything
    /// is asserted.
    /// </summary>
    static void Click(Window window, Control control)
    {
        // TranslatePoint gives null when the control is not in the window's tree, so the control
        // must already be shown.
        var centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(centre, MouseButton.Left);
        window.MouseUp(centre, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// Takes the one visible control with this label. Hidden ones with the same text are ignored,
    /// and Single throws on none or several.
    /// </summary>
    static T Shown<T>(Window window, string text) where T : ContentControl =>
        window.GetVisualDescendants().OfType<T>().Single(chip => chip.IsEffectivelyVisible && Equals(chip.Content, text));

    [AvaloniaFact]
    public void Chips_narrow_the_packs_and_confirming_hands_on_the_chosen_stack()
    {
        var hu = Library("Cash", "HU", 2, "No rake", 100);
        // This pack holds two stacks, 100 and 40, so a stack choice is offered once it is picked.
        var rake5 = Library("Cash", "6max 5%", 6, "5%", 100, 40);
        var noRake = Library("Cash", "6max no rake", 6, "No rake", 100);
        var mtt = Library("MTT", "MTT 9max", 9, "No rake", 25);
        // Built as the sim browser builds it, with nothing loaded yet.
        var dialog = new SimPickerDialogViewModel([hu, rake5, noRake, mtt], null, null, null, allowLoad: false);
        var window = new Window { Width = 1400, Height = 900, Content = new SimPickerDialogView { DataContext = dialog } };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        var picker = dialog.PackPicker;
        var awaitingPlayers = window.GetVisualDescendants().OfType<Panel>().Single(panel => panel.Classes.Contains("awaiting-players"));

        // Cash comes first and has two table sizes, so no packs until a player count is chosen.
        Assert.Empty(picker.Packs);
        Assert.True(awaitingPlayers.IsVisible);

        // MTT has a single table size, so its pack shows without choosing a player count.
        Click(window, Shown<SelectionRadioChip>(window, "MTT"));
        Assert.Equal([mtt], picker.Packs.Select(row => row.Library));

        Click(window, Shown<SelectionRadioChip>(window, "Cash"));
        Click(window, Shown<SelectionChipButton>(window, "6"));
        Assert.False(awaitingPlayers.IsVisible);
        Assert.Equal([rake5, noRake], picker.Packs.Select(row => row.Library));

        var rake = window.GetVisualDescendants().OfType<ComboBox>().Single(box => box.DataContext == picker.Filters.Rake);
        // Options are compared to the string "5%". Setting the combo's selection drops the no-rake
        // pack.
        rake.SelectedItem = picker.Filters.Rake.Options.Single(option => option.Equals("5%"));
        Assert.Equal([rake5], picker.Packs.Select(row => row.Library));

        // Only the 5% pack is left, so there is exactly one pack row.
        Click(window, window.GetVisualDescendants().OfType<Button>().Single(button => button.Classes.Contains("pack-row")));
        Click(window, Shown<SelectionRadioChip>(window, "40bb"));
        dialog.ConfirmCommand.Execute(null);

        // The result is the sim for the chosen 40bb chip, not the pack's first sim, which holds
        // 100.
        Assert.Same(rake5.PokerSims.Single(sim => sim.BiggestStack == 40), dialog.RequestResult);
    }
}
