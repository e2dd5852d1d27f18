using System;
using System.Collections;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// A list of rows that are all <see cref="ItemHeight"/> tall: one row per item of
/// <see cref="ItemsSource"/>, built from <see cref="ItemTemplate"/> with the item as its data
/// context, stacked top to bottom. The height is the row count times the row height, so no row
/// is asked how tall it wants to be.
/// </summary>
public class FixedHeightRowPanel : Panel
{
    public static readonly StyledProperty<double> ItemHeightProperty =
        AvaloniaProperty.Register<FixedHeightRowPanel, double>(nameof(ItemHeight));

    public static readonly StyledProperty<IDataTemplate?> ItemTemplateProperty =
        AvaloniaProperty.Register<FixedHeightRowPanel, IDataTemplate?>(nameof(ItemTemplate));

    public static readonly StyledProperty<IEnumerable?> ItemsSourceProperty =
        AvaloniaProperty.Register<FixedHeightRowPanel, IEnumerable?>(nameof(ItemsSource));

    static FixedHeightRowPanel()
    {
        AffectsMeasure<FixedHeightRowPanel>(ItemHeightProperty);
    }

    public double ItemHeight
    {
        get => GetValue(ItemHeightProperty);
        set => SetValue(ItemHeightProperty, value);
    }

    public IDataTemplate? ItemTemplate
    {
        get => GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    public IEnumerable? ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property == ItemsSourceProperty)
        {
            // A collection that changes in place rebuilds the rows on each change.
            if (change.OldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= OnItemsChanged;
            }

            if (change.NewValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += OnItemsChanged;
            }

            BuildRows();
        }
        else if (change.Property == ItemTemplateProperty)
        {
            BuildRows();
        }
    }

    private void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e) => BuildRows();

    private void BuildRows()
    {
        Children.Clear();
        if (ItemsSource is null || ItemTemplate is null)
        {
            return;
        }

        foreach (var item in ItemsSource)
        {
            if (ItemTemplate.Build(item) is { } row)
            {
                row.DataContext = item;
                Children.Add(row);
            }
        }
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        var rowSize = new Size(availableSize.Width, ItemHeight);
        var width = 0d;
        foreach (var row in Children)
        {
            row.Measure(rowSize);
            width = Math.Max(width, row.DesiredSize.Width);
        }

        return new Size(width, ItemHeight * Children.Count);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        for (var i = 0; i < Children.Count; i++)
        {
            Children[i].Arrange(new Rect(0, i * ItemHeight, finalSize.Width, ItemHeight));
        }

        return finalSize;
    }
}
