/*
 * Code-behind for a user control that loads its markup and exposes a nullable RankRangeModel as a
 * bindable, styleable property.
 */
using Avalonia.Controls;
using Avalonia;

namespace Belrirel.AvaloniaControls;

public partial class RankRangePicker : UserControl
{
    public RankRangePicker()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Registered without a default value, so Model starts as null.
    /// </summary>
    public static readonly StyledProperty<RankRangeModel?> ModelProperty =
        AvaloniaProperty.Register<RankRangePicker, RankRangeModel?>(nameof(Model));

    public RankRangeModel? Model
    {
        get => GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }
}
