using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// Row of mutually exclusive segments; selection works as in a list box, one segment at a time.
/// </summary>
public class SegmentedButton : ListBox
{
    public static readonly StyledProperty<IBrush?> HighlightBrushProperty =
        AvaloniaProperty.Register<SegmentedButton, IBrush?>(nameof(HighlightBrush));

    public static readonly StyledProperty<TimeSpan> AnimationDurationProperty =
        AvaloniaProperty.Register<SegmentedButton, TimeSpan>(nameof(AnimationDuration));

    public IBrush? HighlightBrush
    {
        get => GetValue(HighlightBrushProperty);
        set => SetValue(HighlightBrushProperty, value);
    }

    public TimeSpan AnimationDuration
    {
        get => GetValue(AnimationDurationProperty);
        set => SetValue(AnimationDurationProperty, value);
    }

    protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) => new SegmentedButtonItem();

    protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) =>
        NeedsContainer<SegmentedButtonItem>(item, out recycleKey);
}

public class SegmentedButtonItem : ListBoxItem
{
}

public class SegmentedControl2 : ListBox
{
}
