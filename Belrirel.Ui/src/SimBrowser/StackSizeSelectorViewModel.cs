/*
 * Presents poker sims as stack-size choices in a dialog that returns the chosen sim. The
 * constructor sorts sims by their first starting-stack value, largest first, and flags the one
 * whose Id matches the current sim. The select command stores the picked sim and closes the
 * dialog, after which ProduceResult hands that sim back.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Sims.Models;

namespace Belrirel.Ui.Features.SimBrowser;

public record StackSizeItem(PokerSim Sim, bool IsActiveSelection)
{
    public string DisplayText { get; } = TextFormatters.FormatStacks(Sim.StartingStacksInBb);
}

public partial class StackSizeSelectorViewModel : RequestViewModelBase<PokerSim>
{
    [ObservableProperty]
    private ObservableCollection<StackSizeItem> _availableStackSizes = [];

    private PokerSim? _selectedSim;

    public StackSizeSelectorViewModel(IEnumerable<PokerSim> availableSims, PokerSim currentSim)
    {
        // Project to items and order descending by stack size
        var items = availableSims
            .OrderByDescending(s => s.StartingStacksInBb.FirstOrDefault())
            .Select(sim => new StackSizeItem(sim, sim.Id == currentSim?.Id))
            .ToList();

        // An empty sim list gives an empty collection; a null current sim flags no item.
        AvailableStackSizes = new ObservableCollection<StackSizeItem>(items);
    }

    [RelayCommand]
    private async Task SelectStackSize(StackSizeItem item)
    {
        _selectedSim = item.Sim;
        await TryClose();
    }

    /// <summary>
    /// Stays null if the dialog closes without a selection, so callers get null.
    /// </summary>
    public override PokerSim? ProduceResult() => _selectedSim;
}
