/*
 * A content control for page headers that exposes a title shadow, a flag for the left button and
 * that button's command to its template, which must supply PART_HeaderContent. The constructor
 * gives the shadow a starting value, and XAML can still replace it.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls;

[TemplatePart("PART_HeaderContent", typeof(ContentPresenter), IsRequired = true)]
public class PageHeader : ContentControl
{
    public PageHeader()
    {
        var boxShadow = new BoxShadow { Blur = 5, Color = Colors.Black, OffsetX = 3, Spread = 1 };
        var boxShadows = new BoxShadows(boxShadow);
        // SetCurrentValue sets the starting shadow without creating a local value, so styles or
        // bindings on TitleShadow can still take effect.
        SetCurrentValue(TitleShadowProperty, boxShadows);
    }

    public static readonly StyledProperty<BoxShadows?> TitleShadowProperty =
        AvaloniaProperty.Register<PageHeader, BoxShadows?>(nameof(TitleShadow));

    public BoxShadows? TitleShadow
    {
        get => GetValue(TitleShadowProperty);
        set => SetValue(TitleShadowProperty, value);
    }

    /// <summary>
    /// The left button is shown by default, since HasLeftButton is registered with true.
    /// </summary>
    public static readonly StyledProperty<bool> HasLeftButtonProperty =
        AvaloniaProperty.Register<PageHeader, bool>(nameof(HasLeftButton), defaultValue: true);

    public bool HasLeftButton
    {
        get => GetValue(HasLeftButtonProperty);
        set => SetValue(HasLeftButtonProperty, value);
    }

    /// <summary>
    /// A direct property backed by a plain field. SetAndRaise stores the value and raises a change
    /// only when the new command differs from the current one.
    /// </summary>
    public static readonly DirectProperty<PageHeader, ICommand?> LeftButtonCommandProperty =
        AvaloniaProperty.RegisterDirect<PageHeader, ICommand?>(nameof(LeftButtonCommand),
            o => o.LeftButtonCommand,
            (o, v) => o.LeftButtonCommand = v);
    private ICommand? _leftButtonCommand;
    public ICommand? LeftButtonCommand
    {
        get => _leftButtonCommand;
        set => SetAndRaise(LeftButtonCommandProperty, ref _leftButtonCommand, value);
    }
}
