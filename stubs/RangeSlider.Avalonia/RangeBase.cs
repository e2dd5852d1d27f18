// Stand-in for RangeSlider.Avalonia, which no registry here serves: a range with a lower and an upper selected value between Minimum and Maximum.
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Data;

namespace RangeSlider.Avalonia.Controls.Primitives;

public abstract class RangeBase : TemplatedControl
{
    public static readonly StyledProperty<double> MinimumProperty =
        AvaloniaProperty.Register<RangeBase, double>(nameof(Minimum));

    public static readonly StyledProperty<double> MaximumProperty =
        AvaloniaProperty.Register<RangeBase, double>(nameof(Maximum), 100);

    public static readonly StyledProperty<double> LowerSelectedValueProperty =
        AvaloniaProperty.Register<RangeBase, double>(nameof(LowerSelectedValue), defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<double> UpperSelectedValueProperty =
        AvaloniaProperty.Register<RangeBase, double>(nameof(UpperSelectedValue), 100, defaultBindingMode: BindingMode.TwoWay);

    public double Minimum
    {
        get => GetValue(MinimumProperty);
        set => SetValue(MinimumProperty, value);
    }

    public double Maximum
    {
        get => GetValue(MaximumProperty);
        set => SetValue(MaximumProperty, value);
    }

    public double LowerSelectedValue
    {
        get => GetValue(LowerSelectedValueProperty);
        set => SetValue(LowerSelectedValueProperty, value);
    }

    public double UpperSelectedValue
    {
        get => GetValue(UpperSelectedValueProperty);
        set => SetValue(UpperSelectedValueProperty, value);
    }
}
