/*
 * Builds the control theme for SelectionToggleCard. The theme has default setters on the card
 * itself, a template whose content comes from Build_123, and nested styles that restyle named
 * template parts by size class and by interaction state. Build_122 receives the service provider
 * that every resource lookup below is resolved against, and returns the finished ControlTheme as
 * an object. The size classes l, m, s and xs set the card height and the padding, corner radius
 * and font sizes of the template parts. The state pseudo-classes then change the border's
 * background, brush, thickness and shadow. When two styles with the same specificity both match,
 * the later one in the Children list wins, so the order of the state styles decides which
 * background is shown.
 */
using System;
using System.Linq;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Transformation;
using Avalonia.Styling;
using Avalonia.Media.Immutable;
using Avalonia.Controls.Metadata;
using Avalonia.Metadata;
using Avalonia.Utilities;
using Avalonia.Automation;

using Avalonia.Controls.Documents;
using Avalonia.Layout;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class XamlClosure_4
    {
        /// <summary>
        /// 选择切换卡片样式
        /// </summary>
        /// <param name="serviceProvider">服务提供程序</param>
        /// <returns>选择切换卡片的样式定义</returns>
        public static object Build_122(IServiceProvider serviceProvider)
        {
            // These setters apply to the SelectionToggleCard itself, before any nested style.
            // Foreground and Background use dynamic resources, so they follow a later change to
            // BrushGreyscale100 and BrushGreyscale700. Padding is a static resource, resolved once
            // from serviceProvider while this method runs. FocusAdorner is set to null, so no
            // separate focus rectangle is drawn. Focus is shown by the :focus-visible style
            // further down, which widens the PART_Border border from the default 2 to 4. The
            // template content is handed over as a deferred factory, so Build_123 builds the part
            // tree when the template is applied, not here.
            var s5000 = new ControlTheme
            {
                TargetType = typeof(SelectionToggleCard),
                Setters =
                {
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale100").ProvideValue(serviceProvider)),
                    new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700").ProvideValue(serviceProvider)),
                    new Setter(TemplatedControl.PaddingProperty, new StaticResourceExtension("SelectionCardLargePadding").ProvideValue(serviceProvider)),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                    new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center),
                    new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Right),
                    new Setter(Control.FocusAdornerProperty, null),
                    new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
                    new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2d, 2d, 2d, 2d)),
                    new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16d, 16d, 16d, 16d)),
                    new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(16777215u)),
                    new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                    {
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(Build_123, serviceProvider)
                    }),
                },
                Children =
                {
                    new Style(x =>
                        x.Nesting().Class("l")
                    )
                    {
                        // The "l" class is the tallest size, at a height of 72, with the title at
                        // 16 and the description at 14. The size styles share one specificity, so
                        // a card given two size classes, for example l and s, takes the values of
                        // whichever style comes later in this list. In that example the s style
                        // wins and the height is 56. The Children below reach into the template,
                        // so the padding and corner radius land on PART_Border rather than on the
                        // card.
                        Setters =
                        {
                            new Setter(Layoutable.HeightProperty, 72.000000d),
                        },
                        Children =
                        {
                            new Style(x =>
                                x.Nesting().Template().OfType<Border>()
                                    .Name("PART_Border")
                            )
                            {
                                // The large padding and large corner radius are static resources,
                                // resolved once when this theme is built. Replacing either
                                // resource later does not restyle cards that already use this
                                // theme. These setters target PART_Border's Padding and
                                // CornerRadius. They sit alongside the card-level Padding and the
                                // 16-pixel CornerRadius set on the control above.
                                Setters =
                                {
                                    new Setter(Decorator.PaddingProperty, new StaticResourceExtension("SelectionCardLargePadding").ProvideValue(serviceProvider)),
                                    new Setter(Border.CornerRadiusProperty, new StaticResourceExtension("SelectionCardLargeCornerRadius").ProvideValue(serviceProvider))
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                            ),
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                                    .Descendant().OfType<TextBlock>()
                                    .Name("PART_Title")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 16.000000d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                                    .Descendant().OfType<TextBlock>()
                                    .Name("PART_Description")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 14.000000d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                },
                            },
                        },
                    },
                    new Style(x =>
                        x.Nesting().Class("m")
                    )
                    {
                        Setters =
                        {
                            new Setter(Layoutable.HeightProperty, 64.000000d),
                        },
                        Children =
                        {
                            new Style(x =>
                                x.Nesting().Template().OfType<Border>()
                                    .Name("PART_Border")
                            )
                            {
                                // The "m" class reads the same SelectionCardLargePadding and
                                // SelectionCardLargeCornerRadius resources as "l", and its title
                                // (16) and description (14) sizes match "l" too. The height is
                                // what tells the two apart: 64 for "m" against 72 for "l". A
                                // change to either large resource therefore affects both size
                                // classes at once.
                                Setters =
                                {
                                    new Setter(Decorator.PaddingProperty, new StaticResourceExtension("SelectionCardLargePadding").ProvideValue(serviceProvider)),
                                    new Setter(Border.CornerRadiusProperty, new StaticResourceExtension("SelectionCardLargeCornerRadius").ProvideValue(serviceProvider))
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                            ),
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                                    .Descendant().OfType<TextBlock>()
                                    .Name("PART_Title")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 16.000000d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                                    .Descendant().OfType<TextBlock>()
                                    .Name("PART_Description")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 14.000000d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                },
                            },
                        },
                    },
                    new Style(x =>
                        x.Nesting().Class("s")
                    )
                    {
                        Setters =
                        {
                            new Setter(Layoutable.HeightProperty, 56.000000d),
                        },
                        Children =
                        {
                            new Style(x =>
                                x.Nesting().Template().OfType<Border>()
                                    .Name("PART_Border")
                            )
                            {
                                // The "s" class switches PART_Border to the small padding and
                                // small corner radius resources and sets the height to 56. The
                                // title stays at 16 while the description drops to 12. So an "s"
                                // card differs from "m" by 8 in height, by its spacing resources
                                // and by a 2-point smaller description.
                                Setters =
                                {
                                    new Setter(Decorator.PaddingProperty, new StaticResourceExtension("SelectionCardSmallPadding").ProvideValue(serviceProvider)),
                                    new Setter(Border.CornerRadiusProperty, new StaticResourceExtension("SelectionCardSmallCornerRadius").ProvideValue(serviceProvider))
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                            ),
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                                    .Descendant().OfType<TextBlock>()
                                    .Name("PART_Title")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 16.000000d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                                    .Descendant().OfType<TextBlock>()
                                    .Name("PART_Description")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 12.000000d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                },
                            },
                        },
                    },
                    new Style(x =>
                        x.Nesting().Class("xs")
                    )
                    {
                        Setters =
                        {
                            new Setter(Layoutable.HeightProperty, 52.000000d),
                        },
                        Children =
                        {
                            new Style(x =>
                                x.Nesting().Template().OfType<Border>()
                                    .Name("PART_Border")
                            )
                            {
                                // The "xs" class is the smallest size, at a height of 52, with the
                                // title at 14 and the description at 12. By default it takes the
                                // two-line padding resource. The nested :single-line style below
                                // replaces only that padding, so the small corner radius set here
                                // holds in both layouts.
                                Setters =
                                {
                                    new Setter(Border.CornerRadiusProperty, new StaticResourceExtension("SelectionCardSmallCornerRadius").ProvideValue(serviceProvider)),
                                    new Setter(Decorator.PaddingProperty, new StaticResourceExtension("SelectionCardExtraSmallTwoLinePadding").ProvideValue(serviceProvider))
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                            ),
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                                    .Descendant().OfType<TextBlock>()
                                    .Name("PART_Title")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 14.000000d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<DockPanel>()
                                    .Name("PART_DockPanel")
                                    .Descendant().OfType<TextBlock>()
                                    .Name("PART_Description")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 12.000000d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                },
                            },
                            new Style(x =>
                                x.Nesting().Class(":single-line")
                            )
                            {
                                Children =
                                {
                                    new Style(x =>
                                        x.Nesting().Template().OfType<Border>()
                                            .Name("PART_Border")
                                    )
                                    {
                                        // This style applies only while the card has both the xs
                                        // class and the :single-line pseudo-class. It is nested
                                        // inside "xs", so it adds to the xs selector and is more
                                        // specific than the xs padding setter above it. Its
                                        // padding therefore wins over the two-line value. Worked
                                        // example: an xs card in :single-line gets a height of 52,
                                        // the small corner radius and the single-line padding.
                                        // Without :single-line, the same card falls back to the
                                        // two-line padding. Nothing under :single-line applies to
                                        // the l, m or s classes.
                                        Setters =
                                        {
                                            new Setter(Decorator.PaddingProperty, new StaticResourceExtension("SelectionCardExtraSmallSingleLinePadding").ProvideValue(serviceProvider)),
                                        },
                                    },
                                    new Style(x =>
                                        x.Nesting().Template().OfType<DockPanel>()
                                            .Name("PART_DockPanel")
                                    ),
                                },
                            },
                        },
                    },
                    new Style(x =>
                        x.Nesting().Class(":checked")
                            .Template().OfType<Border>()
                            .Name("PART_Border")
                    )
                    {
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700").ProvideValue(serviceProvider)),
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500").ProvideValue(serviceProvider)),
                        },
                    },
                    new Style(x =>
                        x.Nesting().Class(":pointerover")
                            .Template().OfType<Border>()
                            .Name("PART_Border")
                    )
                    {
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale600").ProvideValue(serviceProvider)),
                        },
                    },
                    new Style(x =>
                        x.Nesting().Class(":checked")
                            .Class(":pointerover")
                            .Template().OfType<Border>()
                            .Name("PART_Border")
                    )
                    {
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700").ProvideValue(serviceProvider)),
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500").ProvideValue(serviceProvider)),
                            new Setter(Border.BoxShadowProperty, new StaticResourceExtension("GlowMedium").ProvideValue(serviceProvider)),
                        },
                    },
                    new Style(x =>
                        x.Nesting().Class(":pressed")
                            .Template().OfType<Border>()
                            .Name("PART_Border")
                    )
                    {
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale500").ProvideValue(serviceProvider)),
                        },
                    },
                    new Style(x =>
                        x.Nesting().Class(":focus-visible")
                            .Template().OfType<Border>()
                            .Name("PART_Border")
                    )
                    {
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700").ProvideValue(serviceProvider)),
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale400").ProvideValue(serviceProvider)),
                            new Setter(Border.BorderThicknessProperty, new Thickness(4d, 4d, 4d, 4d)),
                        },
                    },
                    new Style(x =>
                        x.Nesting().Class(":disabled")
                    )
                    {
                        Children =
                        {
                            new Style(x =>
                                x.Nesting().Template().OfType<Border>()
                                    .Name("PART_Border")
                            )
                            {
                                // The state styles above run in a fixed order. Pointerover sets a
                                // 600 background. Checked together with pointerover comes after
                                // it, so a hovered checked card keeps 700, the purple border and
                                // the GlowMedium shadow. Pressed (500) comes after both, so
                                // pressing wins over hover. Focus-visible then sets 700 with a
                                // Greyscale400 border that is 4 thick. This disabled block comes
                                // last and resets the PART_Border background to 700, so hover or
                                // press colours do not show while disabled. Border brush,
                                // thickness and shadow are not set here, so a checked disabled
                                // card keeps its purple border. The title, the description and the
                                // content presenter are matched among the template's elements by
                                // type and name, and each turns Greyscale500.
                                Setters =
                                {
                                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700").ProvideValue(serviceProvider)),
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<TextBlock>()
                                    .Name("PART_Title")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale500").ProvideValue(serviceProvider)),
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<TextBlock>()
                                    .Name("PART_Description")
                            )
                            {
                                Setters =
                                {
                                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale500").ProvideValue(serviceProvider)),
                                },
                            },
                            new Style(x =>
                                x.Nesting().Template().OfType<ContentPresenter>()
                                    .Name("PART_ContentPresenter")
                            )
                            {
                                Setters =
                                {
                                    new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale500").ProvideValue(serviceProvider)),
                                },
                            },
                        },
                    },
                },
            };

            // Every static resource lookup above has already run against serviceProvider by this
            // point. Dynamic resources stay linked to their keys, and only the template content is
            // still deferred until Build_123 runs. The theme is returned as object, so the caller
            // has to treat it as a ControlTheme to use it.
            return s5000;
        }
    }
}
