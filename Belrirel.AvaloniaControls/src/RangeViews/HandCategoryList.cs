using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Layout;
using Belrirel.AvaloniaControls.RangeViews;
using Poker.Enums;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The range's made-hand and draw categories on the board, strongest first: each with its share
/// of the range, its weighted combo count and a bar of its actions in the strategy colours.
/// Categories holding none of the range are left out; nothing shows without a strategy.
/// </summary>
public class HandCategoryList : UserControl
{
    public static readonly StyledProperty<PlayerRangeDisplayModel?> RangeDisplayProperty =
        AvaloniaProperty.Register<HandCategoryList, PlayerRangeDisplayModel?>(nameof(RangeDisplay));

    public static readonly StyledProperty<Dictionary<MadeHandValue, HashSet<string>>?> MadeHandValuesProperty =
        AvaloniaProperty.Register<HandCategoryList, Dictionary<MadeHandValue, HashSet<string>>?>(nameof(MadeHandValues));

    public static readonly StyledProperty<Dictionary<DrawHandValue, HashSet<string>>?> DrawHandValuesProperty =
        AvaloniaProperty.Register<HandCategoryList, Dictionary<DrawHandValue, HashSet<string>>?>(nameof(DrawHandValues));

    private readonly StackPanel _rows = new() { Spacing = 4 };

    public HandCategoryList()
    {
        // The rows' names share one column width.
        Grid.SetIsSharedSizeScope(_rows, true);
        Content = _rows;
    }

    public PlayerRangeDisplayModel? RangeDisplay { get => GetValue(RangeDisplayProperty); set => SetValue(RangeDisplayProperty, value); }
    /// <summary>The combos of each made-hand value on the board.</summary>
    public Dictionary<MadeHandValue, HashSet<string>>? MadeHandValues { get => GetValue(MadeHandValuesProperty); set => SetValue(MadeHandValuesProperty, value); }
    /// <summary>The combos of each draw value on the board.</summary>
    public Dictionary<DrawHandValue, HashSet<string>>? DrawHandValues { get => GetValue(DrawHandValuesProperty); set => SetValue(DrawHandValuesProperty, value); }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property == RangeDisplayProperty || change.Property == MadeHandValuesProperty
            || change.Property == DrawHandValuesProperty)
            Update();
    }

    private void Update()
    {
        _rows.Children.Clear();
        if (RangeDisplay is not { Strategy: not null } range) return;
        AddRows("Made hands", range, MadeHandValues, HandCategorySelector._madeValueLookup);
        AddRows("Draws", range, DrawHandValues, HandCategorySelector._drawValueLookup);
    }

    private void AddRows<TValue>(string header, PlayerRangeDisplayModel range,
        Dictionary<TValue, HashSet<string>>? handsByValue, Dictionary<TValue, string> names) where TValue : struct, Enum
    {
        var totalWeight = range.ComboRangeWeights.Values.Sum();
        var rows = (handsByValue ?? [])
            .OrderByDescending(category => Convert.ToInt32(category.Key))
            .Select(category => (category.Key, Combos: range.Strategy
                // Weighted combos per action: a combo of weight 0.5 played 40% adds 0.2.
                .Select(action => category.Value.Sum(combo =>
                    range.ComboRangeWeights.GetValueOrDefault(combo) * action.ComboFrequencies.GetValueOrDefault(combo)))
                .ToList()))
            .Where(category => category.Combos.Sum() > 0)
            .ToList();
        if (rows.Count == 0) return;

        _rows.Children.Add(new TextBlock { Text = header, FontWeight = FontWeight.SemiBold, Margin = new Thickness(0, 4, 0, 0) });
        foreach (var (value, combos) in rows)
        {
            var count = combos.Sum();
            _rows.Children.Add(new HandClassRow
            {
                Label = names[value],
                CombosCount = count,
                PercentOfRange = count / totalWeight,
                StrategyFrequencies = combos.Select(c => c / count).ToList(),
                StrategyBrushes = range.StrategyBrushes,
                TextBrush = range.MatrixTextBrush,
                Height = 20,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            });
        }
    }
}
