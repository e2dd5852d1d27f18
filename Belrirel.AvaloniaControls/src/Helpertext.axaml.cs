/*
 * Defines a content control that holds an optional help string as a styled property, which styles
 * and bindings can set.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;

namespace Belrirel.AvaloniaControls;

public class HelperText : ContentControl
{
  /// <summary>
  /// It is registered without a default value, so HelpText stays null until it is set.
  /// </summary>
  public static readonly StyledProperty<string?> HelpTextProperty =
      AvaloniaProperty.Register<HelperText, string?>(nameof(HelpText));

  public string? HelpText
  {
    get => GetValue(HelpTextProperty);
    set => SetValue(HelpTextProperty, value);
  }
}
