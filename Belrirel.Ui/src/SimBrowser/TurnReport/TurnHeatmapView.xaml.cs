/*
 * Code-behind for a window-hosted heatmap view. It wires the view model's open-in-tab callback to
 * the navigator, lets the header drag the window and the close button close it, and copies a
 * fixed-width text summary of the rows and top cells to the clipboard.
 */
using System;
using System.Text;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Belrirel.Ui.Features.SimBrowser.Shared;
using Belrirel.Ui.Theme;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

public partial class TurnHeatmapView : UserControl
{
    public TurnHeatmapView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // The callback is only set when it is unset, so one already supplied is kept.
        if (DataContext is TurnHeatmapViewModel vm && vm.OpenInTabRequested is null)
            vm.OpenInTabRequested = (windowId, turn, player) => SimBrowserNavigator.OpenRound(this, windowId, turn, player);
    }

    private void HeaderSurface_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (sender is Control c)
            WindowNavigation.BeginDrag(c, e);
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        if (TopLevel.GetTopLevel(this) is Window window)
            window.Close();
    }

    private async void CopySummaryButton_Click(object? sender, RoutedEventArgs e)
    {
        // Nothing is copied when there are no rows or no clipboard is available.
        if (DataContext is not TurnHeatmapViewModel vm || vm.Rows.Count == 0) return;
        var clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
        if (clipboard is null) return;

        var sb = new StringBuilder();
        sb.AppendLine(vm.WindowTitle);
        sb.AppendLine($"Trial {vm.MmrTrialId}  |  {vm.FilterCaption}");
        sb.AppendLine($"{vm.ActionReference}  |  {vm.Grouping}   (sorted by {vm.SortColumn}, {vm.MetricLabel})");
        sb.AppendLine();

        sb.AppendLine(new string('-', 84));
        // Negative alignments left-justify each column to its width, so "Group" gets 9 trailing
        // spaces and the fixed columns span 62 characters.
        sb.AppendLine($"{"Group",-14}{"Weighting",-13}{"Turns",-10}{vm.MetricLabel,-13}{vm.ReferenceColumn,-12}{"Mix (vs reference)",0}");
        sb.AppendLine(new string('-', 84));
        foreach (var row in vm.Rows)
            sb.AppendLine($"{row.Group,-14}{row.PlayerWeighting,-13}{row.TurnCount,-10}{row.Metric,-13}{row.Reference,-12}{row.MixSummary}");

        // The numbered top-cell list is added only when there are cells.
        if (vm.TopCells.Count > 0)
        {
            sb.AppendLine();
            sb.AppendLine($"Top off-reference departures by cell (PRO, {vm.ActionReference}, vs {vm.ReferenceAction}):");
            for (int i = 0; i < vm.TopCells.Count; i++)
                sb.AppendLine($"  {i + 1}. {vm.TopCells[i].Label}");
        }

        await clipboard.SetTextAsync(sb.ToString());
    }
}
