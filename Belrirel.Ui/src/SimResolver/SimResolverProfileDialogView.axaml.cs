using Belrirel.Ui.Features.SimResolver;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Belrirel.Ui.Features.SimResolver;

/// <summary>
/// Profile dialog: presets and saved profiles above the editable
/// incentive grid.
/// </summary>
public partial class SimResolverProfileDialogView : UserControl
{
    public SimResolverProfileDialogView()
    {
        InitializeComponent();
        // Tunnelling lets the grid see each character before any of the four fields inserts it, so
        // this one handler filters every incentive box.
        IncentiveGrid.AddHandler(
            InputElement.TextInputEvent, OnIncentiveTextInput,
            RoutingStrategies.Tunnel);
        // Tidy on blur, not while typing.
        IncentiveGrid.AddHandler(
            InputElement.LostFocusEvent, OnIncentiveLostFocus,
            RoutingStrategies.Direct | RoutingStrategies.Bubble);
    }

    /// <summary>
    /// Tidies the incentive texts as each box loses focus.
    /// </summary>
    private void OnIncentiveLostFocus(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        (DataContext as SimResolverProfileDialogViewModel)?.TidyIncentiveTexts();
    }

    /// <summary>
    /// A decimal field takes digits and separators only. The drop
    /// happens on the preview event, before the character lands.
    /// </summary>
    private static void OnIncentiveTextInput(object? sender, TextInputEventArgs e)
    {
        if (e.Text is not null && !IsNumberText(e.Text))
        {
            e.Handled = true;
        }
    }

    /// <summary>
    /// Digits, a decimal point, a decimal comma, or a minus: what a
    /// percentage can be typed as.
    /// </summary>
    private static bool IsNumberText(string text)
    {
        foreach (var c in text)
        {
            // Both the ASCII hyphen and the Unicode minus sign count as a minus. One disallowed
            // character rejects the whole input, so mixed multi-character text is dropped
            // entirely.
            if (!char.IsAsciiDigit(c) && c != '.' && c != ',' && c != '-' && c != '−')
                return false;
        }

        // Empty text passes.
        return true;
    }
}
