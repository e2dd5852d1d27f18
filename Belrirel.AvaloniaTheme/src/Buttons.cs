using Avalonia;
using Avalonia.Controls;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// Base of the theme's text buttons; the variants differ only in the control theme their type picks.
/// </summary>
public class BelrirelButton : Button
{
}

public class SolidButton : BelrirelButton
{
}

public class OutlineButton : BelrirelButton
{
}

public class BorderlessButton : BelrirelButton
{
}

public class ClearButton : BelrirelButton
{
    public static readonly StyledProperty<double> IconWidthProperty =
        AvaloniaProperty.Register<ClearButton, double>(nameof(IconWidth), double.NaN);

    public static readonly StyledProperty<double> IconHeightProperty =
        AvaloniaProperty.Register<ClearButton, double>(nameof(IconHeight), double.NaN);

    public double IconWidth
    {
        get => GetValue(IconWidthProperty);
        set => SetValue(IconWidthProperty, value);
    }

    public double IconHeight
    {
        get => GetValue(IconHeightProperty);
        set => SetValue(IconHeightProperty, value);
    }
}

// Icon buttons with a fixed icon; they take the IconButton look.
public class BackButton : IconButton
{
    public BackButton() => Content = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrow-head-left.svg";
}

public class CloseButton : IconButton
{
    public CloseButton() => Content = "avares://Belrirel.AvaloniaTheme/Assets/Icons/close.svg";
}

public class TeltetecButton : Button
{
}

public class TeltetecChatButton : Button
{
}

public class Link : Button
{
    public static readonly StyledProperty<object?> LeftIconProperty =
        AvaloniaProperty.Register<Link, object?>(nameof(LeftIcon));

    public static readonly StyledProperty<object?> RightIconProperty =
        AvaloniaProperty.Register<Link, object?>(nameof(RightIcon));

    public static readonly StyledProperty<bool> IsUnderlinedProperty =
        AvaloniaProperty.Register<Link, bool>(nameof(IsUnderlined));

    public object? LeftIcon
    {
        get => GetValue(LeftIconProperty);
        set => SetValue(LeftIconProperty, value);
    }

    public object? RightIcon
    {
        get => GetValue(RightIconProperty);
        set => SetValue(RightIconProperty, value);
    }

    public bool IsUnderlined
    {
        get => GetValue(IsUnderlinedProperty);
        set => SetValue(IsUnderlinedProperty, value);
    }

    static Link()
    {
        // The theme shows each icon part only while its pseudo-class is set.
        LeftIconProperty.Changed.AddClassHandler<Link>((link, e) => link.PseudoClasses.Set(":has-left-icon", e.NewValue != null));
        RightIconProperty.Changed.AddClassHandler<Link>((link, e) => link.PseudoClasses.Set(":has-right-icon", e.NewValue != null));
    }
}
