/*
 * Adds an attached boolean to TextBox that limits what can be typed to a non-negative decimal
 * number. Setting it to true hooks text input and focus loss on that box and clears its context
 * menu; setting it to false unhooks both handlers. Typed characters other than digits and a single
 * decimal separator are swallowed. When focus leaves the box, the text is cleared unless it parses
 * above zero, and a trailing separator is dropped.
 */
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Belrirel.Ui.Features.Settings;

public class PositiveFloatEnforcer
{
    public static readonly AttachedProperty<bool> IsEnabledProperty = AvaloniaProperty.RegisterAttached<TextBox, bool>("IsEnabled", typeof(PositiveFloatEnforcer));

    static PositiveFloatEnforcer()
    {
        // Subscribes once for the whole class, so a change of this property on any TextBox reaches
        // the handler.
        IsEnabledProperty.Changed.Subscribe(OnAcceptPositiveFloatPropertyChanged);
    }

    private static void OnAcceptPositiveFloatPropertyChanged(AvaloniaPropertyChangedEventArgs<bool> e)
    {
        if (e.Sender is not TextBox textBox)
            return;

        if (e.NewValue.Value)
        {
            textBox.AddHandler(InputElement.TextInputEvent, OnTextInput);
            textBox.ContextMenu = null;
            textBox.LostFocus += OnLostFocus;
        }
        else
        {
            textBox.RemoveHandler(InputElement.TextInputEvent, OnTextInput);
            textBox.LostFocus -= OnLostFocus;
        }
    }

    private static void OnLostFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        // Empty text, text that fails to parse, and zero all clear the box. For example, "0.0"
        // parses to 0 and is emptied, while "2.5" is kept.
        if (!float.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var result) || result <= 0)
        {
            textBox.Text = string.Empty;
            return;
        }

        // Reached only for a positive value; "4." parses as 4, so the lone separator is trimmed to
        // give "4".
        if (!string.IsNullOrEmpty(textBox.Text) && textBox.Text.EndsWith(decimalSeparator, StringComparison.Ordinal))
        {
            textBox.Text = textBox.Text[..^decimalSeparator.Length];
        }
    }

    private static void OnTextInput(object sender, TextInputEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        // Only the first character is tested for a digit, so multi-character input that starts
        // with a digit passes whole.
        string input = e.Text;

        // Allow digits
        if (string.IsNullOrEmpty(input) || char.IsDigit(input[0]))
        {
            return;
        }

        // Allow decimal separator only if:
        // - the field is empty or its whole text is selected (the field then becomes "0" plus the separator), or
        // - there is no decimal separator in the field yet.
        if (input == decimalSeparator)
        {
            if (string.IsNullOrEmpty(textBox.Text) || textBox.SelectedText == textBox.Text)
            {
                textBox.Text = "0" + decimalSeparator;
                textBox.CaretIndex = textBox.Text.Length;
                // Marking the event handled stops the typed separator from being inserted again
                // after the "0" text set here.
                e.Handled = true;
                return;
            }

            if (!textBox.Text.Contains(decimalSeparator))
            {
                return;
            }
        }

        // Anything else, including a minus sign or a second separator, is swallowed; this is what
        // keeps negative values out.
        e.Handled = true;
    }

    /// <summary>
    /// This static Get/Set pair follows the attached-property pattern, so markup can set
    /// PositiveFloatEnforcer.IsEnabled on a TextBox.
    /// </summary>
    public static void SetIsEnabled(TextBox element, bool value)
    {
        element.SetValue(IsEnabledProperty, value);
    }

    public static bool GetIsEnabled(TextBox element)
    {
        return element.GetValue(IsEnabledProperty);
    }
}
