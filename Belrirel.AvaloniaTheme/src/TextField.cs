/*
 * A TextBox with four extra styled properties that a control template can bind to: a header, a
 * help line, placeholder text and an error flag. Only HasError has behavior here. A class handler,
 * registered once in the static constructor, copies every change of HasError onto the :error
 * pseudo-class so styles can select on it. The other three are plain values for the template.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// Text box with a header above it and a help line below; HasError turns on the :error look.
/// </summary>
[PseudoClasses(":error")]
public class TextField : TextBox
{
    public static readonly StyledProperty<string?> HeaderProperty =
        AvaloniaProperty.Register<TextField, string?>(nameof(Header));

    public static readonly StyledProperty<string?> HelpTextProperty =
        AvaloniaProperty.Register<TextField, string?>(nameof(HelpText));

    public static readonly StyledProperty<string?> PlaceholderTextProperty =
        AvaloniaProperty.Register<TextField, string?>(nameof(PlaceholderText));

    public static readonly StyledProperty<bool> HasErrorProperty =
        AvaloniaProperty.Register<TextField, bool>(nameof(HasError));

    static TextField()
    {
        // The handler is registered on the property, so it runs for every TextField instance. The
        // pattern match sets :error only for a true value; false clears it.
        HasErrorProperty.Changed.AddClassHandler<TextField>((field, e) => field.PseudoClasses.Set(":error", e.NewValue is true));
    }

    public string? Header
    {
        get => GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public string? HelpText
    {
        get => GetValue(HelpTextProperty);
        set => SetValue(HelpTextProperty, value);
    }

    public string? PlaceholderText
    {
        get => GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    public bool HasError
    {
        get => GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }
}
