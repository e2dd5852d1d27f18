/*
 * Builds the control theme for Avatar in code: fixed sizes, colours, a fully rounded shape and a
 * two-layer template. Build_17 creates the theme, and its template lambda calls Build_18 each time
 * an Avatar applies the template, creating a fresh visual tree per instance. Nested styles then
 * adjust that tree by class ("content", "s", "m", "l") and by IsPro, and they reach the inner
 * ContentPresenter through its PART_Content name. BuildSize supplies the three size styles so that
 * width, height and font size stay paired.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        #region Build Methods

        private partial class d
        {
            public static object Build_17(System.IServiceProvider c)
            {
                var theme = new ControlTheme(typeof(Avatar));
                theme.Setters.Add(new Setter(Layoutable.WidthProperty, 48d));
                theme.Setters.Add(new Setter(Layoutable.HeightProperty, 48d));
                theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)));
                theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushPurple600")));
                theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
                // The radius is far larger than half of any size set here, so the corners meet and
                // the avatar renders as a circle.
                theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10000d, 10000d, 10000d, 10000d)));
                theme.Setters.Add(new Setter(InputElement.FocusableProperty, false));
                theme.Setters.Add(new Setter(
                    TemplatedControl.TemplateProperty,
                    new FuncControlTemplate((_, scope) => (Control)Build_18(scope))));

                // The "content" class only swaps the background for a themed resource; everything
                // else keeps the base setters.
                var content = new Style(x => x.Nesting().Class("content"));
                content.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushPurple100")));
                theme.Children.Add(content);

                var presenter = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_Content"));
                presenter.Setters.Add(new Setter(ContentPresenter.FontSizeProperty, 16d));
                theme.Children.Add(presenter);

                // Size styles are added after the base presenter style, so their font size
                // overrides the base 16; for example, class "l" yields 56x56 with 18pt text.
                theme.Children.Add(BuildSize("s", 40d, 14d));
                theme.Children.Add(BuildSize("m", 48d, 16d));
                theme.Children.Add(BuildSize("l", 56d, 18d));

                // A pro avatar gets a 2px gradient ring, which the template draws on the separate
                // stroke border.
                var pro = new Style(x => x.Nesting().PropertyEquals(Avatar.IsProProperty, true));
                pro.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2d, 2d, 2d, 2d)));
                pro.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("GradientPurple1")));
                // Nested under the IsPro style, this matches only when IsPro is true and the "s"
                // class is also set, thinning the ring to 1.5px for the 40px size.
                var proSmall = new Style(x => x.Nesting().Class("s"));
                proSmall.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1.5, 1.5, 1.5, 1.5)));
                pro.Children.Add(proSmall);
                theme.Children.Add(pro);

                return theme;
            }

            /// <summary>
            /// Each call returns a new style that sets width and height to the same value, keeping
            /// the avatar square, and sets the presenter's font size.
            /// </summary>
            private static Style BuildSize(string sizeClass, double size, double fontSize)
            {
                var style = new Style(x => x.Nesting().Class(sizeClass));
                style.Setters.Add(new Setter(Layoutable.WidthProperty, size));
                style.Setters.Add(new Setter(Layoutable.HeightProperty, size));
                var presenter = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_Content"));
                presenter.Setters.Add(new Setter(ContentPresenter.FontSizeProperty, fontSize));
                style.Children.Add(presenter);
                return style;
            }

            public static object Build_18(INameScope scope)
            {
                // The Panel stacks its children in insertion order, so the stroke border added
                // later draws above the fill and its content.
                var root = new Panel();

                var fill = new Border { Name = "PART_Fill" };
                root.Children.Add(fill);
                scope.Register("PART_Fill", fill);
                fill[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
                // Clipping with the bound corner radius cuts the content, such as an image, to the
                // round shape.
                fill.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
                fill[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

                // This name is what the theme's presenter styles select on, so renaming it would
                // stop their font sizes from applying.
                var content = new ContentPresenter { Name = "PART_Content" };
                fill.Child = content;
                scope.Register("PART_Content", content);
                content.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                content.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
                content.SetValue(ContentPresenter.HorizontalContentAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                content.SetValue(ContentPresenter.VerticalContentAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                content[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
                content[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
                content.SetValue(ContentPresenter.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
                content.SetValue(ContentPresenter.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                content[!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
                content.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center, BindingPriority.Template);

                // The ring sits outside the clipped fill, so content clipping never cuts into the
                // border drawing.
                var stroke = new Border { Name = "PART_Stroke" };
                root.Children.Add(stroke);
                scope.Register("PART_Stroke", stroke);
                stroke[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
                stroke[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
                stroke[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
                // Because the stroke covers the whole control, turning off hit testing lets
                // pointer input pass through to the layers beneath.
                stroke.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);

                return root;
            }
        }

        #endregion
    }
}
