/*
 * Builds in code a borderless Button control theme for the partial DesignTheme style collection.
 * The theme has a transparent background, no border, size classes that swap padding, and state
 * styles that recolor the content. Its template is a Grid holding a content presenter and a thin
 * underline Border that shows only when keyboard focus is visible. State styles find template
 * parts by the names registered in the template's name scope, so the template and the selectors
 * must use the same names. Resources are read either once while the theme is built or as dynamic
 * references that follow later resource changes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        private object? GetStaticResource(string key)
        {
            // The lookup passes no theme variant, and its success flag is ignored, so a missing
            // key reaches callers as whatever the out value holds.
            TryGetResource(key, null, out var value);
            return value;
        }

        private static Control BuildContentPresenter(INameScope scope)
        {
            // Registering the name in the scope lets styles that select by Template() and Name
            // find this presenter.
            var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
            scope.Register("PART_ContentPresenter", presenter);
            // Each template binding forwards a property of the templated control, so setters on
            // the control reach the presenter.
            presenter[!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            presenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
            presenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
            presenter[!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            presenter[!ContentPresenter.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            presenter[!ContentPresenter.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
            presenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
            presenter[!ContentPresenter.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
            return presenter;
        }

        private ControlTheme BuildButtonTheme()
        {
            // The as cast gives null when the key is missing or holds something other than a
            // ControlTheme, and then the theme has no base.
            var theme = new ControlTheme(typeof(Button))
            {
                BasedOn = GetStaticResource("BelrirelButtonBase") as ControlTheme
            };
            // The top byte of this ARGB value is the alpha, and zero alpha makes the brush fully
            // transparent.
            theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            // A dynamic resource re-resolves when the resource changes, unlike the padding values
            // below, which are fixed at build time.
            theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushPurple050")));
            theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0)));
            theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(0, 0, 0, 0)));
            // The Thickness order is left, top, right, bottom, which gives 8 above and below and
            // nothing at the sides.
            theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0, 8, 0, 8)));
            theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Button>((_, scope) => BuildButtonTemplate(scope))));

            // The classes s, m and l override the default padding. Each reads its resource once,
            // here, while the theme is built.
            var small = new Style(x => x.Nesting().Class("s"));
            small.Add(new Setter(TemplatedControl.PaddingProperty, GetStaticResource("ButtonSmallPadding")));
            theme.Add(small);

            var medium = new Style(x => x.Nesting().Class("m"));
            medium.Add(new Setter(TemplatedControl.PaddingProperty, GetStaticResource("ButtonMediumPadding")));
            theme.Add(medium);

            var large = new Style(x => x.Nesting().Class("l"));
            large.Add(new Setter(TemplatedControl.PaddingProperty, GetStaticResource("ButtonLargePadding")));
            theme.Add(large);

            // The underline starts hidden in the template, and this style shows it only while
            // focus is visible.
            var focusVisible = new Style(x => x.Nesting().Class(":focus-visible").Template().OfType(typeof(Border)).Name("PART_FocusUnderline"));
            focusVisible.Add(new Setter(Visual.IsVisibleProperty, true));
            theme.Add(focusVisible);

            var pointerOver = new Style(x => x.Nesting().Class(":pointerover").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"));
            // These setters recolor only the presenter's text, through the inherited TextElement
            // foreground, and leave the Button's own Foreground unchanged.
            pointerOver.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension("BrushPurple500")));
            theme.Add(pointerOver);

            var pressed = new Style(x => x.Nesting().Class(":pressed").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"));
            pressed.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension("BrushPurple400")));
            theme.Add(pressed);

            // For setters of equal priority, a style added later wins. Disabled therefore
            // overrides pressed, and pressed overrides pointer-over, when several match.
            var disabled = new Style(x => x.Nesting().Class(":disabled").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter"));
            disabled.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale700")));
            theme.Add(disabled);

            return theme;
        }

        private static Control BuildButtonTemplate(INameScope scope)
        {
            // Both children share the Grid's single cell, so the underline, added second, draws
            // over the bottom of the content.
            var grid = new Grid();

            var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
            grid.Children.Add(presenter);
            scope.Register("PART_ContentPresenter", presenter);
            presenter[!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            presenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
            presenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
            presenter[!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
            presenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);

            var underline = new Border { Name = "PART_FocusUnderline" };
            grid.Children.Add(underline);
            scope.Register("PART_FocusUnderline", underline);
            // The underline is a 4-unit strip pinned to the bottom edge.
            underline.SetValue(Layoutable.HeightProperty, 4d, BindingPriority.Template);
            underline.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom, BindingPriority.Template);
            // The underline color uses the same resource as the default foreground.
            AvaloniaObjectExtensions.Bind(underline, Border.BackgroundProperty, new DynamicResourceExtension("BrushPurple050"));
            // Turning off hit testing lets pointer input pass through the underline to the content
            // and the button beneath.
            underline.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
            underline.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            return grid;
        }
    }
}
