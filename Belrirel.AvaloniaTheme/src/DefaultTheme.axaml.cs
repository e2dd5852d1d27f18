/*
 * Builds an outline-style Button control theme in code and supplies a fixed path geometry.
 * CreateOutlineButtonTheme layers its setters over a base theme looked up by key, wires in
 * BuildOutlineButtonTemplate as the template, then adds nested styles for size classes and
 * interaction states. The template is a single named ContentPresenter whose brushes, padding,
 * content and corner radius are template-bound to the button. The state styles reach that
 * presenter by name through the /template/ selector built by ContentPresenterPart. So the template
 * name and the selector name must stay identical.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        private const string ContentPresenterPartName = "PART_ContentPresenter";

        /// <summary>
        /// Dynamic resources are re-resolved whenever the resource changes, for example on a theme
        /// switch. The FindStaticResource lookups below are resolved once, when the theme is
        /// created.
        /// </summary>
        private static DynamicResourceExtension DynamicResource(string key)
        {
            return new DynamicResourceExtension(key);
        }

        /// <summary>
        /// For ":pointerover" this yields the equivalent of "^:pointerover /template/
        /// ContentPresenter#PART_ContentPresenter". The styles therefore set the presenter's own
        /// properties, and the button's Background and BorderBrush values stay untouched.
        /// </summary>
        private static Selector ContentPresenterPart(Selector owner, string pseudoClass)
        {
            return owner.Nesting()
                .Class(pseudoClass)
                .Template()
                .OfType<ContentPresenter>()
                .Name(ContentPresenterPartName);
        }

        private ControlTheme CreateOutlineButtonTheme()
        {
            // BasedOn inherits the setters of "BelrirelButtonBase"; the setters added below take
            // precedence over it.
            var theme = new ControlTheme(typeof(Button))
            {
                BasedOn = (ControlTheme)FindStaticResource("BelrirelButtonBase")
            };

            // ARGB 0x00FFFFFF has alpha 0, so the background is fully transparent and only the
            // border outlines the button.
            theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            theme.Add(new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushPurple050")));
            theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)));
            theme.Add(new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("BrushGreyscale500")));
            // The radius is far larger than any button's half-height, which is meant to round the
            // ends completely.
            theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10000)));
            theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Button>(BuildOutlineButtonTemplate)));

            // The classes "s", "m" and "l" pick the padding. With none of them set, padding comes
            // from the base theme.
            var small = new Style(x => x.Nesting().Class("s"));
            small.Add(new Setter(TemplatedControl.PaddingProperty, FindStaticResource("ButtonSmallPadding")));
            theme.Add(small);

            var medium = new Style(x => x.Nesting().Class("m"));
            medium.Add(new Setter(TemplatedControl.PaddingProperty, FindStaticResource("ButtonMediumPadding")));
            theme.Add(medium);

            var large = new Style(x => x.Nesting().Class("l"));
            large.Add(new Setter(TemplatedControl.PaddingProperty, FindStaticResource("ButtonLargePadding")));
            theme.Add(large);

            // Hover fills the presenter and its border with the same purple brush.
            var pointerOver = new Style(x => ContentPresenterPart(x, ":pointerover"));
            pointerOver.Add(new Setter(ContentPresenter.BackgroundProperty, DynamicResource("BrushPurple600")));
            pointerOver.Add(new Setter(ContentPresenter.BorderBrushProperty, DynamicResource("BrushPurple600")));
            theme.Add(pointerOver);

            var pressed = new Style(x => ContentPresenterPart(x, ":pressed"));
            pressed.Add(new Setter(ContentPresenter.BorderBrushProperty, DynamicResource("BrushGreyscale500")));
            pressed.Add(new Setter(ContentPresenter.BackgroundProperty, DynamicResource("BrushGreyscale800")));
            theme.Add(pressed);

            // Only keyboard-driven focus changes the border; pointer focus leaves it as is.
            var focusVisible = new Style(x => ContentPresenterPart(x, ":focus-visible"));
            focusVisible.Add(new Setter(ContentPresenter.BorderBrushProperty, DynamicResource("BrushPurple600")));
            theme.Add(focusVisible);

            var disabled = new Style(x => ContentPresenterPart(x, ":disabled"));
            disabled.Add(new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            disabled.Add(new Setter(ContentPresenter.BorderBrushProperty, DynamicResource("BrushGreyscale800")));
            // TextElement.Foreground is inherited, so setting it on the presenter greys out text
            // content inside it.
            disabled.Add(new Setter(TextElement.ForegroundProperty, DynamicResource("BrushGreyscale600")));
            theme.Add(disabled);

            return theme;
        }

        /// <summary>
        /// The presenter is both the visual root and the only named part. Registering it in the
        /// scope lets name lookups in the template resolve it.
        /// </summary>
        private static Control BuildOutlineButtonTemplate(Button button, INameScope scope)
        {
            var presenter = new ContentPresenter { Name = ContentPresenterPartName };
            scope.Register(ContentPresenterPartName, presenter);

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

        private static Geometry CreateCheckMarkGeometry()
        {
            // The string is SVG-style path markup; the surrounding newlines and spaces are
            // whitespace that the path parser skips.
            return StreamGeometry.Parse("\n        M0.750031 6.10718L2.70003 8.61432C2.76583 8.69981 2.85014 8.76929 2.94664 8.81754C3.04313 8.86579 3.1493 8.89155 3.25717 8.89289C3.36331 8.89412 3.46839 8.87168 3.56476 8.8272C3.66114 8.78272 3.74639 8.71731 3.81432 8.63575L10.0357 1.10718\n    ");
        }
    }
}
