/*
 * Shows a legend of a player range's strategy actions, with a label, color, combo count and share
 * of the range for each action, and rebuilds it whenever the RangeDisplay property changes.
 * Clicking an entry toggles SelectedIndex, where -1 means nothing is selected. A class handler
 * copies that index into each entry's IsSelected flag, and the chosen index is passed on through
 * ActionClickedCommand. In design mode the legend shows four sample entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Shared;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls;

public partial class StrategyLegend : UserControl
{
    public static readonly DirectProperty<StrategyLegend, int> SelectedIndexProperty =
        AvaloniaProperty.RegisterDirect<StrategyLegend, int>(
            nameof(SelectedIndex),
            o => o.SelectedIndex,
            (o, v) => o.SelectedIndex = v);

    public static readonly StyledProperty<PlayerRangeDisplayModel> RangeDisplayProperty =
        AvaloniaProperty.Register<StrategyLegend, PlayerRangeDisplayModel>(nameof(RangeDisplay));

    public static readonly StyledProperty<ObservableCollection<StrategyLegendModel>> StrategyOptionsProperty =
        AvaloniaProperty.Register<StrategyLegend, ObservableCollection<StrategyLegendModel>>(nameof(StrategyOptions));

    /// <summary>
    /// Starts at -1, the value for no selection that LabelClicked and UpdateIsSelectedProperty both
    /// rely on.
    /// </summary>
    private int _selectedIndex = -1;

    public StrategyLegend()
    {
        // Gives each control its own collection before markup loads and before the design-mode
        // entries are added to it.
        SetCurrentValue(StrategyOptionsProperty, new ObservableCollection<StrategyLegendModel>());

        InitializeComponent();
        if (Design.IsDesignMode)
        {
            StrategyOptions.Clear();
            StrategyOptions.Add(new StrategyLegendModel
            {
                StrategyLabel = "Fold", StrategyColor = Color.Parse("Blue"), CombosCount = 200f, PercentOfRange = .2f
            });
            StrategyOptions.Add(new StrategyLegendModel
            {
                StrategyLabel = "Call", StrategyColor = Color.Parse("Green"), CombosCount = 400f, PercentOfRange = .4f
            });
            StrategyOptions.Add(new StrategyLegendModel
            {
                StrategyLabel = "Raise 20", StrategyColor = Color.Parse("Red"), CombosCount = 100f, PercentOfRange = .1f
            });
            StrategyOptions.Add(new StrategyLegendModel
            {
                StrategyLabel = "Raise 100", StrategyColor = Color.Parse("DarkRed"), CombosCount = 300f,
                PercentOfRange = .3f
            });
        }
    }

    static StrategyLegend()
    {
        // Registered once for the type, so any change to SelectedIndex, whether from a click or a
        // binding, updates the IsSelected flags.
        AvaloniaObjectExtensions.AddClassHandler<StrategyLegend>(SelectedIndexProperty.Changed,
            (legend, _) => legend!.UpdateIsSelectedProperty());
        
    }

    public int SelectedIndex
    {
        get => _selectedIndex;
        set => SetAndRaise(SelectedIndexProperty, ref _selectedIndex, value);
    }

    public PlayerRangeDisplayModel RangeDisplay
    {
        get => GetValue(RangeDisplayProperty);
        set => SetValue(RangeDisplayProperty, value);
    }

    public ObservableCollection<StrategyLegendModel> StrategyOptions
    {
        get => GetValue(StrategyOptionsProperty);
        set => SetValue(StrategyOptionsProperty, value);
    }

    private ICommand _actionClickedCommand;

    public static readonly DirectProperty<StrategyLegend, ICommand> ActionClickedCommandProperty =
        AvaloniaProperty.RegisterDirect<StrategyLegend, ICommand>(
            nameof(ActionClickedCommand),
            o => o.ActionClickedCommand,
            (o, v) => o.ActionClickedCommand = v,
            enableDataValidation: true);

    public ICommand ActionClickedCommand
    {
        get => _actionClickedCommand;
        set => SetAndRaise(ActionClickedCommandProperty, ref _actionClickedCommand, value);
    }

    /// <summary>
    /// The toolkit generator exposes this method as LabelClickedCommand for the markup to bind to.
    /// </summary>
    [RelayCommand]
    private void LabelClicked(StrategyLegendModel strategyLegend)
    {
        // IndexOf gives -1 for an entry not in the list. With nothing selected, that also matches
        // SelectedIndex and takes the deselect path.
        var newSelectedIndex = StrategyOptions.IndexOf(strategyLegend);

        // Clicking the selected entry again clears the selection. For example, with index 1
        // selected, clicking entry 1 sends -1, while clicking entry 2 sends 2.
        if (SelectedIndex == newSelectedIndex)
        {
            SelectedIndex = -1;
            ActionClickedCommand?.Execute(-1);
            return;
        }
        
        SelectedIndex = newSelectedIndex;
        ActionClickedCommand?.Execute(newSelectedIndex);
    }

    private void UpdateIsSelectedProperty()
    {
        for (var i = 0; i < StrategyOptions.Count; i++)
        {
            // Leaves at most one entry selected, and none when the index is -1 or past the end.
            StrategyOptions[i].IsSelected = i == SelectedIndex;
        }
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Only replacing the RangeDisplay object triggers a rebuild. Changing its contents in
        // place does not.
        if (change.Property == RangeDisplayProperty)
            UpdateStrategyOptions();
    }

    private void UpdateStrategyOptions()
    {
        // On missing data the method returns early, and the current entries stay as they are.
        if (RangeDisplay is null ||
            RangeDisplay.Strategy is null || RangeDisplay.Strategy.Count == 0 ||
            RangeDisplay.StrategyColors is null || RangeDisplay.ComboRangeWeights is null)
            return;

        var frequencies =
            PokerCalculator.CalculateActionFrequencies(RangeDisplay.Strategy, RangeDisplay.ComboRangeWeights);
        // The total weight turns each action's frequency into a combo count.
        var sumOfWeights =  RangeDisplay.ComboRangeWeights.Values.Sum();
        var newOptions = new List<StrategyLegendModel>(RangeDisplay.Strategy.Count);

        // Stops at the shorter of the strategy and frequency lists.
        for (var i = 0; i < RangeDisplay.Strategy.Count && i < frequencies.Count; i++)
        {
            var color = RangeDisplay.StrategyColors[i];

            var street = NodeId.GetStreet(RangeDisplay.Strategy[i].NodeId);

            var action = RangeDisplay.Strategy[i].PlayerAction;
            // In percent-of-pot mode, preflop actions still show big blinds. The Bbs mode gives
            // the same text on every street.
            var stringRepr = RangeDisplay.BetSizeDisplayMode switch
            {
                BetSizeDisplayMode.Bbs => street >= Street.Flop ? action.ToBbString() : action.ToBbString(),
                BetSizeDisplayMode.PercentOfPot => street >= Street.Flop ? action.ToPercentString() : action.ToBbString(),
                BetSizeDisplayMode.Chips => action.ToString()!,
                _ => action.ToBbString()
            };

            var freq = frequencies[i];

            // For example, a frequency of 0.25 with weights summing to 800 gives 200 combos.
            var combos = freq * sumOfWeights;

            // A frequency below 0.1% counts as never taken, so the entry is disabled and gets a
            // tooltip.
            var isEnabled = freq > 0.001;

            var tooltip = isEnabled ? null : "This action is never taken";

            // IsSelected is taken from the current SelectedIndex, so a selection survives the
            // rebuild. The class handler only runs when the index itself changes.
            newOptions.Add(new StrategyLegendModel
            {
                StrategyLabel = stringRepr,
                StrategyColor = color,
                CombosCount = combos,
                PercentOfRange = freq,
                IsSelected = SelectedIndex == i,
                IsEnabled = isEnabled,
                Tooltip = tooltip
            });
        }

        // The new entries are built first and then refilled into the same collection instance, so
        // anything bound to StrategyOptions keeps watching it.
        StrategyOptions.Clear();
        newOptions.ForEach(o => StrategyOptions.Add(o));
    }
}
