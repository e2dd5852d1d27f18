/*
 * Builds two Avalonia control themes in code: one for window caption buttons and one for drawn
 * window decorations. Each theme sets base property values through setters, then appends child
 * styles through AddStyle. Those child styles react to pseudo-classes on the themed control and
 * reach into its template parts by type and name. The caption button template is built per button
 * by CreateCaptionButtonContent. The decorations template wraps content built once for each call
 * to CreateWindowDrawnDecorationsTheme.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Chrome;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    /// <summary>
    /// Colours and width come from dynamic resources, so they follow resource or theme-variant
    /// changes without rebuilding this theme; vertical stretch lets the button fill the title bar
    /// height.
    /// </summary>
    internal static ControlTheme CreateCaptionButtonTheme()
    {
        var theme = new ControlTheme(typeof(Button));
        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("CaptionButtonBackground")));
        theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("CaptionButtonBorderBrush")));
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("CaptionButtonForeground")));
        theme.Setters.Add(new Setter(Layoutable.WidthProperty, new DynamicResourceExtension("CaptionButtonWidth")));
        theme.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch));
        theme.Setters.Add(new Setter(WindowDecorationProperties.ElementRoleProperty, WindowDecorationsElementRole.DecorationsElement));
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Button>(CreateCaptionButtonContent)));

        // Only while the pointer is over the button does the presenter take the button's
        // Background; otherwise it keeps the transparent value set in the template.
        AddStyle(theme,
            x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>(),
            ContentPresenter.BackgroundProperty,
            new TemplateBinding(TemplatedControl.BackgroundProperty));

        // On press, the presenter's background comes from BorderBrush rather than Background, so a
        // caption button's border brush acts as its pressed fill.
        AddStyle(theme,
            x => x.Nesting().Class(":pressed").Template().OfType<ContentPresenter>(),
            ContentPresenter.BackgroundProperty,
            new TemplateBinding(TemplatedControl.BorderBrushProperty));

        return theme;
    }

    /// <summary>
    /// Template factory that FuncControlTemplate calls for each templated Button; the template is a
    /// single ContentPresenter with no Border around it.
    /// </summary>
    private static Control CreateCaptionButtonContent(Button button, INameScope scope)
    {
        var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        // Registering in the name scope lets the button find the presenter as its
        // PART_ContentPresenter template part.
        scope.Register("PART_ContentPresenter", presenter);
        // A zero-alpha brush at Template priority gives a transparent idle background, which the
        // pointer-over and pressed styles above replace.
        presenter.SetValue(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
        // The TemplateBinding passes the button's Content through to the presenter.
        presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
        return presenter;
    }

    /// <summary>
    /// Fixed defaults set the title bar height to 30, a 1-unit frame and an 8-unit shadow on each
    /// side; the styles below switch template parts on and off by the control's pseudo-classes.
    /// </summary>
    internal static ControlTheme CreateWindowDrawnDecorationsTheme()
    {
        var theme = new ControlTheme(typeof(WindowDrawnDecorations));
        theme.Setters.Add(new Setter(WindowDrawnDecorations.DefaultTitleBarHeightProperty, 30d));
        theme.Setters.Add(new Setter(WindowDrawnDecorations.DefaultFrameThicknessProperty, new Thickness(1d, 1d, 1d, 1d)));
        theme.Setters.Add(new Setter(WindowDrawnDecorations.DefaultShadowThicknessProperty, new Thickness(8d, 8d, 8d, 8d)));
        theme.Setters.Add(new Setter(WindowDrawnDecorations.TemplateProperty,
            new WindowDrawnDecorationsTemplate { Content = CreateWindowDrawnDecorationsContent() }));

        // Under :has-shadow, the underlay and overlay wrappers are inset by ShadowThickness, which
        // leaves room around the window for the box shadow on PART_WindowBorder.
        AddStyle(theme,
            x => x.Nesting().Class(":has-shadow").Template().OfType<Panel>().Name("PART_UnderlayWrapper"),
            Layoutable.MarginProperty,
            new TemplateBinding(WindowDrawnDecorations.ShadowThicknessProperty));

        AddStyle(theme,
            x => x.Nesting().Class(":has-shadow").Template().OfType<Border>().Name("PART_WindowBorder"),
            Border.BoxShadowProperty,
            BoxShadows.Parse("0 2 10 2 #80000000"));

        AddStyle(theme,
            x => x.Nesting().Class(":has-shadow").Template().OfType<Panel>().Name("PART_OverlayWrapper"),
            Layoutable.MarginProperty,
            new TemplateBinding(WindowDrawnDecorations.ShadowThicknessProperty));

        // Under :has-border, title parts are inset by 1 on the left, top and right and by 0 at the
        // bottom, matching the 1-unit frame. The overlay panel is inset on the top and right only.
        AddStyle(theme,
            x => x.Nesting().Class(":has-border").Template().OfType<Panel>().Name("PART_TitleTextPanel"),
            Layoutable.MarginProperty,
            new Thickness(1d, 1d, 1d, 0d));

        AddStyle(theme,
            x => x.Nesting().Class(":has-border").Template().OfType<Panel>().Name("PART_TitleBar"),
            Layoutable.MarginProperty,
            new Thickness(1d, 1d, 1d, 0d));

        AddStyle(theme,
            x => x.Nesting().Class(":has-border").Template().OfType<StackPanel>().Name("PART_OverlayPanel"),
            Layoutable.MarginProperty,
            new Thickness(0d, 1d, 1d, 0d));

        // While maximized, the path named RestoreButtonPath gets this geometry in place of its
        // template value.
        AddStyle(theme,
            x => x.Nesting().Class(":maximized").Template().OfType<Path>().Name("RestoreButtonPath"),
            Path.DataProperty,
            Geometry.Parse("M2048 410h-410v-410h-1638v1638h410v410h1638v-1638zM1434 1434h-1229v-1229h1229v1229zM1843 1843h-1229v-205h1024v-1024h205v1229z"));

        // Any disabled Button inside the template is drawn at 20% opacity.
        AddStyle(theme,
            x => x.Nesting().Template().OfType<Button>().Class(":disabled"),
            Visual.OpacityProperty,
            0.2);

        // Each optional caption button is hidden unless the control carries the matching :has-*
        // pseudo-class.
        AddStyle(theme,
            x => x.Nesting().Not(y => y.Class(":has-minimize")).Template().OfType<Button>().Name("PART_MinimizeButton"),
            Visual.IsVisibleProperty,
            false);

        AddStyle(theme,
            x => x.Nesting().Not(y => y.Class(":has-maximize")).Template().OfType<Button>().Name("PART_MaximizeButton"),
            Visual.IsVisibleProperty,
            false);

        AddStyle(theme,
            x => x.Nesting().Not(y => y.Class(":has-fullscreen")).Template().OfType<Button>().Name("PART_FullScreenButton"),
            Visual.IsVisibleProperty,
            false);

        // The popover full-screen button is tied to the same :has-fullscreen class as
        // PART_FullScreenButton, so both always show or hide together.
        AddStyle(theme,
            x => x.Nesting().Not(y => y.Class(":has-fullscreen")).Template().OfType<Button>().Name("PART_PopoverFullScreenButton"),
            Visual.IsVisibleProperty,
            false);

        // In full screen, the title text, overlay panel and title bar are all hidden.
        AddStyle(theme,
            x => x.Nesting().Class(":fullscreen").Template().OfType<Panel>().Name("PART_TitleTextPanel"),
            Visual.IsVisibleProperty,
            false);

        AddStyle(theme,
            x => x.Nesting().Class(":fullscreen").Template().OfType<StackPanel>().Name("PART_OverlayPanel"),
            Visual.IsVisibleProperty,
            false);

        AddStyle(theme,
            x => x.Nesting().Class(":fullscreen").Template().OfType<Panel>().Name("PART_TitleBar"),
            Visual.IsVisibleProperty,
            false);

        return theme;
    }

    /// <summary>
    /// Wraps one setter in its own Style and appends it to the theme's Children; each call adds a
    /// separate style.
    /// </summary>
    private static void AddStyle(ControlTheme theme, Func<Selector?, Selector> selector, AvaloniaProperty property, object? value)
    {
        var style = new Style(selector);
        style.Setters.Add(new Setter(property, value));
        theme.Children.Add(style);
    }
}
