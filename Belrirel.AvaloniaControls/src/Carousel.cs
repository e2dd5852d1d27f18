/*
 * Extends the Avalonia carousel with wrap-around navigation and two bindable direct properties
 * derived from the item count. Whenever ItemCount changes, OnPropertyChanged recomputes
 * ShowNavigation and rebuilds DotIndicators. NextWrap and PreviousWrap move SelectedIndex one step
 * and wrap past either end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace Belrirel.AvaloniaControls;

public class Carousel : Avalonia.Controls.Carousel
{

    public static readonly DirectProperty<Carousel, bool> ShowNavigationProperty =
        AvaloniaProperty.RegisterDirect<Carousel, bool>(
            nameof(ShowNavigation),
            o => o.ShowNavigation,
            (o, v) => o.ShowNavigation = v);

    public static readonly DirectProperty<Carousel, IEnumerable<object>> DotIndicatorsProperty =
        AvaloniaProperty.RegisterDirect<Carousel, IEnumerable<object>>(
            nameof(DotIndicators),
            o => o.DotIndicators,
            (o, v) => o.DotIndicators = v);

    private bool _showNavigation;
    private IEnumerable<object> _dotIndicators = [];

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == ItemCountProperty)
        {
            var count = ItemCount;
            // Navigation shows only with two or more items; zero or one item hides it.
            ShowNavigation = count > 1;
            // Holds one distinct placeholder per item, so 3 items give 3 objects; only the count
            // matters. A new list each time is a new reference, so SetAndRaise raises a change.
            DotIndicators = Enumerable.Range(0, count).Select(_ => new object()).ToList();
        }
    }

    public bool ShowNavigation
    {
        get => _showNavigation;
        set => SetAndRaise(ShowNavigationProperty, ref _showNavigation, value);
    }

    public IEnumerable<object> DotIndicators
    {
        get => _dotIndicators;
        set => SetAndRaise(DotIndicatorsProperty, ref _dotIndicators, value);
    }

    public void NextWrap()
    {
        // An empty carousel has no index to move to, so nothing changes.
        if (ItemCount is 0)
        {
            return;
        }

        if (SelectedIndex < ItemCount - 1)
        {
            SelectedIndex++;
        }
        else
        {
            // The last item wraps to the first: with 4 items, index 3 goes to 0. An unset index of
            // -1 takes the branch above and becomes 0.
            SelectedIndex = 0;
        }
    }

    public void PreviousWrap()
    {
        if (ItemCount is 0)
        {
            return;
        }

        if (SelectedIndex > 0)
        {
            SelectedIndex--;
        }
        else
        {
            // The first item wraps to the last: with 4 items, index 0 goes to 3; an unset index of
            // -1 also lands on 3.
            SelectedIndex = ItemCount - 1;
        }
    }
}
