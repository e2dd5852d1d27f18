/*
 * Builds two control themes: a Button theme that draws the whole button with a single content
 * presenter, and a theme for BelrirelTabControl. In the Button theme, the base setters set Button
 * properties, and the template forwards most of them to the presenter through template bindings.
 * The nested pseudo-class styles then set the presenter itself. While a state such as hover is
 * active, its setters take priority over the template-bound values, and the bound values come back
 * when the state ends. Static resources are resolved from the service provider once, while dynamic
 * resources keep following resource changes.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class XamlClosure_4
        {
            public static object Build_139(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme { TargetType = typeof(Button) };
                theme.Setters.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
                theme.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.Bold));
                // Brushes built from a uint read it as ARGB, so an alpha byte of 00 makes the
                // background fully transparent until a state style replaces it on the presenter.
                theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushPurple050")));
                theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)));
                theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("BrushPurple600")));
                theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8)));
                theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
                theme.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
                theme.Setters.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
                theme.Setters.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                // Removes the default focus adorner; keyboard focus is shown instead by the
                // focus-visible style below, which thickens and recolors the presenter border.
                theme.Setters.Add(new Setter(Control.FocusAdornerProperty, null));
                // A zero MinHeight lets the button shrink to its content plus padding.
                theme.Setters.Add(new Setter(Layoutable.MinHeightProperty, 0d));
                // The template is a delegate, so each button gets its own presenter built by
                // BuildButtonContentPresenter when the template is applied.
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildButtonContentPresenter)));

                // No base setter sets Padding, so only buttons with class s or m get theme
                // padding; a button with neither keeps whatever Padding it otherwise has.
                var small = new Style(x => x.Nesting().Class("s"));
                // ProvideValue runs once here, so the ButtonSmallPadding resource must already be
                // reachable through serviceProvider when the theme is built, and later changes to
                // it are not picked up.
                small.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new StaticResourceExtension("ButtonSmallPadding").ProvideValue(serviceProvider)));
                theme.Children.Add(small);

                var medium = new Style(x => x.Nesting().Class("m"));
                medium.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new StaticResourceExtension("ButtonMediumPadding").ProvideValue(serviceProvider)));
                theme.Children.Add(medium);

                // The pointer-over, pressed, focus-visible and disabled styles reach into the
                // template and select the presenter by name. Renaming the presenter in
                // BuildButtonContentPresenter would silently stop all four from applying.
                var pointerOver = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
                pointerOver.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("BrushPurple800")));
                // TextElement.Foreground set on the presenter is inherited by the text inside it,
                // so the content color changes without touching the Button's Foreground.
                pointerOver.Setters.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension("BrushPurple300")));
                theme.Children.Add(pointerOver);

                var pressed = new Style(x => x.Nesting().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
                pressed.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("BrushPurple900")));
                pressed.Setters.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension("BrushPurple400")));
                theme.Children.Add(pressed);

                var focusVisible = new Style(x => x.Nesting().Class(":focus-visible").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
                focusVisible.Setters.Add(new Setter(ContentPresenter.BorderBrushProperty, new DynamicResourceExtension("BrushPurple400")));
                focusVisible.Setters.Add(new Setter(ContentPresenter.BorderThicknessProperty, new Thickness(4)));
                theme.Children.Add(focusVisible);

                // Added last of the state styles, so where a disabled button also matches another
                // state, its transparent background and grey colors win for the properties they
                // share.
                var disabled = new Style(x => x.Nesting().Class(":disabled").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
                disabled.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                disabled.Setters.Add(new Setter(ContentPresenter.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale700")));
                disabled.Setters.Add(new Setter(TextElement.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
                theme.Children.Add(disabled);

                var pill = new Style(x => x.Nesting().Class("pill"));
                // A radius far larger than any button's half-height makes the ends fully round
                // whatever the button's size.
                pill.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10000)));
                theme.Children.Add(pill);

                return theme;
            }

            /// <summary>
            /// Every visual property of the presenter is template-bound to the owning control. This
            /// way the theme's base setters and any local values on a Button reach the rendered
            /// element, and the state styles can still override them on the presenter alone.
            /// </summary>
            private static Control BuildButtonContentPresenter(TemplatedControl parent, INameScope scope)
            {
                // The Name must stay equal to the string the state styles select on. Registering
                // it in the scope also makes it findable through the template's name scope.
                var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
                scope.Register("PART_ContentPresenter", presenter);
                presenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
                presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
                presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
                presenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                presenter.Bind(ContentPresenter.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
                presenter.Bind(ContentPresenter.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
                presenter.Bind(ContentPresenter.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
                return presenter;
            }

            /// <summary>
            /// Marked unsafe only because it takes the address of Build_142 as a function pointer
            /// for the deferred template content.
            /// </summary>
            public static unsafe object Build_141(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme { TargetType = typeof(BelrirelTabControl) };
                theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0)));
                // Every tab item gets the "BelrirelPrimaryTabItem" theme unless a tab control
                // overrides ItemContainerTheme; the resource must exist when this theme is built.
                theme.Setters.Add(new Setter(ItemsControl.ItemContainerThemeProperty, new StaticResourceExtension("BelrirelPrimaryTabItem").ProvideValue(serviceProvider)));
                // The template content is wrapped in a deferred factory, so Build_142 runs each
                // time the template is applied to a tab control rather than once when this theme
                // is built.
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_142, serviceProvider)
                }));
                return theme;
            }
        }
    }
}
