using Avalonia;
using Avalonia.Controls;
using Avalonia.Utilities;
using Avalonia.Styling;
using Avalonia.Layout;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace Belrirel.AvaloniaControls
{
  public partial class ItemPicker
  {
    /// <summary>
    /// Defines the <see cref="ItemHeight"/> property.
    /// </summary>
    public static readonly StyledProperty<double> ItemHeightProperty =
        AvaloniaProperty.Register<ItemPicker, double>(
            nameof(ItemHeight), defaultValue: double.NaN, validate: ValidateItemExtent);

    /// <summary>
    /// Gets or sets the height of an item.
    /// </summary>
    public double ItemHeight
    {
      get => GetValue(ItemHeightProperty);
      set => SetValue(ItemHeightProperty, value);
    }

    /// <summary>
    /// Only NaN, the default, or a value above zero is valid; zero or a negative height fails
    /// validation, so setting it throws. NaN needs its own check, since NaN &gt; 0 is false.
    /// </summary>
    private static bool ValidateItemExtent(double value)
    {
      return double.IsNaN(value) || value > 0;
    }
  }
}
