using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Avalonia.Styling.Styles
{
    /// <summary>
    /// The Border built by the template must carry this exact name, or the kind colours never
    /// apply.
    /// </summary>
    private const string ToastBorderName = "PART_ToastBorder";

    internal static ControlTheme CreateToastTheme()
    {
        var theme = new ControlTheme(typeof(Toast));

        theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 14d));
        theme.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold));
        // Dynamic resources re-resolve when the brush resources change, so colours follow theme
        // switches at runtime.
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Toast>(BuildToastTemplate)));

        theme.Children.Add(CreateToastVariant("neutral", "BrushGreyscale700", "BrushGreyscale600"));
        theme.Children.Add(CreateToastVariant("info", "BrushInfo700", "BrushInfo600"));
        theme.Children.Add(CreateToastVariant("success", "BrushSuccess700", "BrushSuccess600"));
        theme.Children.Add(CreateToastVariant("warning", "BrushWarning700", "BrushWarning600"));
        theme.Children.Add(CreateToastVariant("danger", "BrushError700", "BrushError500"));
        theme.Children.Add(CreateToastVariant("brand-event", "BrushPurple700", "BrushPurple500"));

        return theme;
    }

    private static Style CreateToastVariant(string className, string backgroundKey, string borderBrushKey)
    {
        // Matches only a Border named ToastBorderName inside this toast's template, and only while
        // the toast has the class; a toast with none of these classes gets no kind colours.
        var style = new Style(x => x.Nesting().Class(className).Template().OfType<Border>().Name(ToastBorderName));
        style.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension(backgroundKey)));
        style.Setters.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension(borderBrushKey)));
        return style;
    }
}
