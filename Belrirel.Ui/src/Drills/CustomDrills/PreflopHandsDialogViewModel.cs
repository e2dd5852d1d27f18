/*
 * Backs a dialog for picking preflop hands. It edits the caller's collection of hand names in
 * place. It keeps a percentage-and-combo summary current by listening to that collection's change
 * events. Closing or cancelling detaches the listener, and assigning a new collection moves the
 * subscription to it.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;
using Poker;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public sealed partial class PreflopHandsDialogViewModel : RequestViewModelBase<bool>
{
    [ObservableProperty]
    private ObservableCollection<string> _selectedHands;

    private ObservableCollection<string>? _observedHands;

    public PreflopHandsDialogViewModel(ObservableCollection<string> selectedHands)
    {
        _selectedHands = selectedHands;
        Title = "Preflop hands";
        Observe(_selectedHands);
    }

    public string RangeSummary
    {
        get
        {
            var combos = PreflopHandSelectorBase.CountCombos(SelectedHands);
            // 1326 is the number of two-card combos from a 52-card deck (52*51/2), so 663 combos
            // shows as 50.0%.
            var fraction = combos / 1326.0;
            return $"{fraction:P1} · {combos:N0} combos";
        }
    }

    [RelayCommand]
    private void ResetAll()
    {
        // Adds only missing groups without clearing, so existing entries stay in place and none
        // repeat; each add refreshes the summary.
        foreach (var name in PokerHelper.ComboGroupOrder)
        {
            if (!SelectedHands.Contains(name))
            {
                SelectedHands.Add(name);
            }
        }
    }

    /// <summary>
    /// Always reports success, because the chosen hands already live in the shared collection.
    /// </summary>
    public override bool ProduceResult() => true;

    public override async Task<bool> TryClose()
    {
        Unsubscribe();
        return await base.TryClose();
    }

    public override async Task<bool> TryCancel()
    {
        Unsubscribe();
        return await base.TryCancel();
    }

    private void Observe(ObservableCollection<string> hands)
    {
        // Detaching first keeps only one collection subscribed, so a replaced collection no longer
        // triggers summary updates.
        Unsubscribe();
        _observedHands = hands;
        hands.CollectionChanged += OnSelectedHandsCollectionChanged;
        OnPropertyChanged(nameof(RangeSummary));
    }

    private void Unsubscribe()
    {
        if (_observedHands is null)
        {
            return;
        }

        _observedHands.CollectionChanged -= OnSelectedHandsCollectionChanged;
        _observedHands = null;
    }

    private void OnSelectedHandsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(RangeSummary));
    }

    partial void OnSelectedHandsChanged(ObservableCollection<string> value)
    {
        Observe(value);
    }
}
