/*
 * A user control for password entry that keeps a masked copy of the typed text. A class-level
 * change handler watches PasswordText. On every new string value it rebuilds PasswordMaskText as
 * the first character of PasswordMaskChar repeated once per typed character. The template can then
 * display the mask while binding the real text two-way.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace Belrirel.AvaloniaControls;

public partial class PasswordBox : UserControl
{
    public static readonly StyledProperty<string> PasswordTextProperty =
        AvaloniaProperty.Register<
            PasswordBox,
            string
        >(nameof(PasswordText), defaultBindingMode: BindingMode.TwoWay, defaultValue: "");

    public static readonly StyledProperty<string> PasswordMaskCharProperty =
        AvaloniaProperty.Register<
            PasswordBox,
            string
        >(nameof(PasswordMaskChar), defaultBindingMode: BindingMode.OneWay, defaultValue: "*");

    public static readonly StyledProperty<string> PasswordMaskTextProperty =
        AvaloniaProperty.Register<
            PasswordBox,
            string
        >(nameof(PasswordMaskText), defaultBindingMode: BindingMode.OneWay, defaultValue: "");
    
    static PasswordBox()
    {
        // Registered once in the static constructor, so it applies to every PasswordBox instance
        // without per-instance subscriptions.
        PasswordTextProperty.Changed.AddClassHandler<PasswordBox>(
            (box, args) => box.OnPasswordTextChanged(args)
        );
    }
    
    public PasswordBox()
    {
        InitializeComponent();
    }

    private void OnPasswordTextChanged(AvaloniaPropertyChangedEventArgs e)
    {
        // A null new value leaves the previous mask in place.
        if (e.NewValue is not string text) return;
        // The mask is rebuilt only when the text changes. For example, "abc" with mask "*" gives
        // "***", and an empty password gives an empty mask.
        SetCurrentValue(PasswordMaskTextProperty, new string(this.PasswordMaskChar[0], text.Length));
    }

    public string PasswordText
    {
        get => this.GetValue(PasswordTextProperty);
        set => this.SetValue(PasswordTextProperty, value);
    }

    public string PasswordMaskChar
    {
        get => this.GetValue(PasswordMaskCharProperty);
        set => this.SetValue(PasswordMaskCharProperty, value);
    }

    public string PasswordMaskText
    {
        get => this.GetValue(PasswordMaskTextProperty);
        set => this.SetValue(PasswordMaskTextProperty, value);
    }
}
