/*
 * Builds a code-side ControlTheme for Button that layers brush, border, template, padding-size and
 * colour-variant styling over the "BelrirelButtonBase" resource theme. BuildButtonTheme assembles
 * the theme from small helpers: SizeStyle for padding classes, PresenterStyle for template-part
 * styles keyed on a pseudo-class, and DynamicSetter for brushes. FindStaticResource looks keys up
 * in this Styles first and then in the application, so those keys must be loaded before a theme is
 * built.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    public DesignTheme()
    {
        // Loads the paired XAML into this Styles, filling the resources that FindStaticResource
        // searches first.
        InitializeComponent();
    }

    /// <summary>
    /// Theme-level setters give every button the purple look. Each class style then overrides them
    /// only for buttons that carry that class.
    /// </summary>
    private ControlTheme BuildButtonTheme()
    {
        // The cast throws if "BelrirelButtonBase" is missing or is not a ControlTheme, because
        // FindStaticResource then yields null or another type.
        var theme = new ControlTheme(typeof(Button))
        {
            BasedOn = (ControlTheme)FindStaticResource("BelrirelButtonBase")
        };

        // Brushes are dynamic resource references, so they follow later resource or theme-variant
        // changes. Padding and the base theme are fetched once, when the theme is built.
        theme.Setters.Add(DynamicSetter(TemplatedControl.BackgroundProperty, "BrushPurple500"));
        theme.Setters.Add(DynamicSetter(TemplatedControl.ForegroundProperty, "BrushPurple050"));
        theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(4, 4, 4, 4)));
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Button>(BuildButtonTemplate)));

        // A button with Classes="m" matches the nested selector and gets the ButtonMediumPadding
        // value.
        theme.Children.Add(SizeStyle("s", "ButtonSmallPadding"));
        theme.Children.Add(SizeStyle("m", "ButtonMediumPadding"));
        theme.Children.Add(SizeStyle("l", "ButtonLargePadding"));

        // Nesting anchors the selector to the themed Button itself, so this matches a Button that
        // has the "primary" class.
        var primary = new Style(x => x.Nesting().Class("primary"));
        // Primary sets no base background of its own, so it keeps BrushPurple500 from the theme
        // setters and only recolours interaction states.
        primary.Children.Add(PresenterStyle(":focus-visible",
            DynamicSetter(ContentPresenter.BorderBrushProperty, "BrushPurple400")));
        primary.Children.Add(PresenterStyle(":pointerover",
            DynamicSetter(ContentPresenter.BackgroundProperty, "BrushPurple600")));
        primary.Children.Add(PresenterStyle(":pressed",
            DynamicSetter(ContentPresenter.BackgroundProperty, "BrushPurple700")));
        primary.Children.Add(DisabledStyle());
        theme.Children.Add(primary);

        var secondary = new Style(x => x.Nesting().Class("secondary"));
        secondary.Setters.Add(DynamicSetter(TemplatedControl.BackgroundProperty, "BrushGreyscale600"));
        secondary.Setters.Add(DynamicSetter(TextElement.ForegroundProperty, "BrushGreyscale050"));
        secondary.Children.Add(PresenterStyle(":focus-visible",
            DynamicSetter(ContentPresenter.BorderBrushProperty, "BrushGreyscale400")));
        secondary.Children.Add(PresenterStyle(":pointerover",
            DynamicSetter(ContentPresenter.BackgroundProperty, "BrushGreyscale700")));
        secondary.Children.Add(PresenterStyle(":pressed",
            DynamicSetter(ContentPresenter.BackgroundProperty, "BrushGreyscale800")));
        secondary.Children.Add(DisabledStyle());
        theme.Children.Add(secondary);

        var destructive = new Style(x => x.Nesting().Class("destructive"));
        destructive.Setters.Add(DynamicSetter(TemplatedControl.BackgroundProperty, "BrushError500"));
        destructive.Setters.Add(DynamicSetter(TextElement.ForegroundProperty, "BrushGreyscale050"));
        destructive.Children.Add(PresenterStyle(":focus-visible",
            DynamicSetter(ContentPresenter.BorderBrushProperty, "BrushError400")));
        destructive.Children.Add(PresenterStyle(":pointerover",
            DynamicSetter(ContentPresenter.BackgroundProperty, "BrushError600")));
        destructive.Children.Add(PresenterStyle(":pressed",
            DynamicSetter(ContentPresenter.BackgroundProperty, "BrushError700")));
        destructive.Children.Add(DisabledStyle());
        theme.Children.Add(destructive);

        return theme;
    }

    /// <summary>
    /// The padding value is resolved here, when the style is built. If the key is not found, the
    /// setter's value is null.
    /// </summary>
    private Style SizeStyle(string className, string paddingKey)
    {
        var style = new Style(x => x.Nesting().Class(className));
        style.Setters.Add(new Setter(TemplatedControl.PaddingProperty, FindStaticResource(paddingKey)));
        return style;
    }

    /// <summary>
    /// Every call returns a new style, so each variant gets its own disabled style.
    /// </summary>
    private static Style DisabledStyle()
    {
        return PresenterStyle(":disabled",
            DynamicSetter(ContentPresenter.BackgroundProperty, "BrushGreyscale700"),
            DynamicSetter(TextElement.ForegroundProperty, "BrushGreyscale600"));
    }

    private static Style PresenterStyle(string pseudoClass, params SetterBase[] setters)
    {
        // Class accepts a pseudo-class with its leading colon, so ":pressed" becomes a selector
        // like "^:pressed /template/ ContentPresenter#PART_ContentPresenter". That styles the
        // presenter inside the template, not the Button.
        var style = new Style(x => x.Nesting().Class(pseudoClass).Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
        foreach (var setter in setters)
        {
            style.Setters.Add(setter);
        }
        return style;
    }

    private static Setter DynamicSetter(AvaloniaProperty property, string key)
    {
        // The key is resolved against the styled control's resources when the setter is applied. A
        // missing key is not detected when the setter is built.
        return new Setter(property, new DynamicResourceExtension(key));
    }

    private object FindStaticResource(string key)
    {
        // No theme variant is passed. A key found here takes precedence over an application
        // resource with the same key.
        if (TryGetResource(key, null, out var value))
        {
            return value;
        }
        if (Application.Current != null && Application.Current.TryGetResource(key, null, out value))
        {
            return value;
        }
        // When neither scope has the key, callers receive null.
        return null;
    }
}
