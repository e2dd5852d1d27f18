/*
 * Wraps a flop filter in a dialog whose result is true only after the filter raises its update
 * event. It turns changes to the filter's counts into a refreshed summary. It stops listening to
 * the filter once a close or cancel succeeds, and a cancel also reverts pending edits.
 */
using System.Threading.Tasks;
using Belrirel.AvaloniaControls.Dialogs;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public sealed class FlopFilterDialogViewModel : RequestViewModelBase<bool>
{
    private bool _committed;

    public FlopFilterViewModel Filter { get; }

    public FlopFilterDialogViewModel(FlopFilterViewModel filter)
    {
        Filter = filter;
        Title = "Flop filter";

        filter.FlopFilterUpdated += OnFlopFilterUpdated;
        Filter.PropertyChanged += OnFilterPropertyChanged;
    }

    public string FlopCountSummary
    {
        get
        {
            // Shows the potential count while the filter is showing potential flops; N0 groups
            // digits, giving text such as "1,234 of 5,000 flops".
            var flopCount = Filter.IsShowingPotentialFlops ? Filter.PotentialFlopCount : Filter.FlopCount;
            return $"{flopCount:N0} of {Filter.TotalFlopCount:N0} flops";
        }
    }

    private void OnFilterPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only these three properties feed FlopCountSummary, so other filter changes raise no
        // notification.
        switch (e.PropertyName)
        {
            case nameof(FlopFilterViewModel.FlopCount):
            case nameof(FlopFilterViewModel.PotentialFlopCount):
            case nameof(FlopFilterViewModel.IsShowingPotentialFlops):
                OnPropertyChanged(nameof(FlopCountSummary));
                break;
        }
    }

    public override bool ProduceResult() => _committed;

    private void OnFlopFilterUpdated(Belrirel.Core.Drills.FlopFilterOptions options)
    {
        // Set before closing so ProduceResult returns true; the close is started without awaiting
        // it.
        _committed = true;
        _ = TryClose();
    }

    public override async Task<bool> TryClose()
    {
        if (!await base.TryClose()) return false;

        // Unsubscribes only after the base close succeeds, so a refused close keeps the dialog
        // listening.
        Unsubscribe();
        return true;
    }

    public override async Task<bool> TryCancel()
    {
        if (!await base.TryCancel()) return false;

        Unsubscribe();
        Filter.RevertPendingEdits();
        return true;
    }

    private void Unsubscribe()
    {
        Filter.FlopFilterUpdated -= OnFlopFilterUpdated;
        Filter.PropertyChanged -= OnFilterPropertyChanged;
    }
}
