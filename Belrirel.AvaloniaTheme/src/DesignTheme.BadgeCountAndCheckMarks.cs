/*
 * Builds, in code, the Avalonia control theme for BadgeCount and two check-mark path geometries,
 * each exposed as a factory taking an IServiceProvider. The theme's base setters give every badge
 * its defaults and install BuildBadgeCountTemplate as the template. Its nested styles, keyed on
 * the classes basic, basic-circle and small-navbar, change the badge's own size and reach into the
 * template by part name. This works only because the template registers PART_Border and
 * PART_CountText in the name scope under the same names the selectors use.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class ThemeFactories
    {
        /// <summary>
        /// Returns a ControlTheme for BadgeCount. The base setters apply to every badge: a fixed
        /// height of 20, left alignment so it doesn't stretch across its parent, and no hit testing
        /// or focus so the badge never takes pointer input or keyboard focus from what lies under
        /// it.
        /// </summary>
        public static object BuildBadgeCountTheme(IServiceProvider serviceProvider)
        {
            return new ControlTheme(typeof(BadgeCount))
            {
                Setters =
                {
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")),
                    new Setter(InputElement.IsHitTestVisibleProperty, false),
                    new Setter(InputElement.FocusableProperty, false),
                    new Setter(Layoutable.HeightProperty, 20.0),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(4.0, 0.0, 4.0, 0.0)),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                    new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<BadgeCount>(BuildBadgeCountTemplate))
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("basic"))
                    {
                        // The basic class sets MinWidth rather than Width, so the badge can widen
                        // for longer count text while staying at least 20 wide. Together with its
                        // huge corner radius this gives a pill shape, while basic-circle pins both
                        // sides to 20.
                        Setters =
                        {
                            new Setter(Layoutable.MinWidthProperty, 20.0),
                            new Setter(Layoutable.HeightProperty, 20.0)
                        }
                    },
                    new Style(x => x.Nesting().Class("basic").Template().OfType<Border>().Name("PART_Border"))
                    {
                        Setters =
                        {
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale300")),
                            new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)),
                            new Setter(Border.CornerRadiusProperty, new CornerRadius(10000.0, 10000.0, 10000.0, 10000.0)),
                            new Setter(Decorator.PaddingProperty, new Thickness(4.0, 0.0, 4.0, 0.0))
                        }
                    },
                    new Style(x => x.Nesting().Class("basic").Template().OfType<TextBlock>().Name("PART_CountText"))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.FontSizeProperty, 12.0),
                            new Setter(TextBlock.LetterSpacingProperty, -0.264)
                        }
                    },
                    new Style(x => x.Nesting().Class("basic-circle"))
                    {
                        Setters =
                        {
                            new Setter(Layoutable.WidthProperty, 20.0),
                            new Setter(Layoutable.HeightProperty, 20.0)
                        }
                    },
                    new Style(x => x.Nesting().Class("basic-circle").Template().OfType<Border>().Name("PART_Border"))
                    {
                        Setters =
                        {
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale300")),
                            new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(16777215u)),
                            new Setter(Border.CornerRadiusProperty, new CornerRadius(10000.0, 10000.0, 10000.0, 10000.0)),
                            new Setter(Decorator.PaddingProperty, new Thickness(0.0, 0.0, 0.0, 0.0))
                        }
                    },
                    new Style(x => x.Nesting().Class("basic-circle").Template().OfType<TextBlock>().Name("PART_CountText"))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.FontSizeProperty, 12.0),
                            new Setter(TextBlock.LetterSpacingProperty, -0.264)
                        }
                    },
                    new Style(x => x.Nesting().Class("small-navbar"))
                    {
                        Setters =
                        {
                            new Setter(Layoutable.WidthProperty, 12.0),
                            new Setter(Layoutable.HeightProperty, 12.0)
                        }
                    },
                    new Style(x => x.Nesting().Class("small-navbar").Template().OfType<Border>().Name("PART_Border"))
                    {
                        Setters =
                        {
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")),
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushPurple500")),
                            new Setter(Border.CornerRadiusProperty, new CornerRadius(10000.0, 10000.0, 10000.0, 10000.0)),
                            new Setter(Decorator.PaddingProperty, new Thickness(0.0, 0.0, 0.0, 0.0))
                        }
                    },
                    new Style(x => x.Nesting().Class("small-navbar").Template().OfType<TextBlock>().Name("PART_CountText"))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.FontSizeProperty, 8.0),
                            new Setter(TextBlock.LetterSpacingProperty, -0.176)
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Builds one badge's visual tree: a Border holding a centered TextBlock. Most values are
        /// set at template priority, so the class styles in BuildBadgeCountTheme, which target
        /// these parts by name, can replace them.
        /// </summary>
        private static Control BuildBadgeCountTemplate(BadgeCount badgeCount, INameScope nameScope)
        {
            Border border = new Border { Name = "PART_Border" };
            // The name must match the PART_Border selectors in the theme; under any other name the
            // class styles would no longer restyle this border.
            nameScope.Register("PART_Border", border);
            // Width and height follow the control, so basic-circle's 20 by 20 or small-navbar's 12
            // by 12 set on the BadgeCount resize the border as well.
            border[!Layoutable.WidthProperty] = new TemplateBinding(Layoutable.WidthProperty);
            border[!Layoutable.HeightProperty] = new TemplateBinding(Layoutable.HeightProperty);
            // The control's Padding, 4 left and 4 right by default, becomes the border's padding;
            // basic-circle and small-navbar set zero padding on the border itself.
            border[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            border.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // The same packed colour value the basic and basic-circle styles use, so those classes
            // look the same as the unstyled default; small-navbar replaces it with a resource
            // brush.
            border.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(16777215u), BindingPriority.Template);
            border.Bind(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale300"));
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1.5, 1.5, 1.5, 1.5), BindingPriority.Template);
            // Clipping keeps text that is wider than a small badge, such as the 12 by 12
            // small-navbar, inside the border's rounded bounds.
            border.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
            // A radius of 20 on a border 20 high rounds the ends fully. The class styles use 10000
            // instead, so the ends stay round whatever height is set.
            border.SetValue(Border.CornerRadiusProperty, new CornerRadius(20.0, 20.0, 20.0, 20.0), BindingPriority.Template);

            TextBlock countText = new TextBlock();
            border.Child = countText;
            countText.Name = "PART_CountText";
            // Registered under the name the PART_CountText selectors expect, for the same reason
            // as the border.
            nameScope.Register("PART_CountText", countText);
            countText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            countText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            countText.SetValue(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
            // These defaults match the basic and basic-circle styles, so only small-navbar visibly
            // changes the text. Its spacing keeps the same ratio to font size: 12 × -0.022 =
            // -0.264 here, and 8 × -0.022 = -0.176 there.
            countText.SetValue(TextBlock.FontSizeProperty, 12.0, BindingPriority.Template);
            countText.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
            // Text colour comes from the control's Foreground, which the theme sets from the
            // BrushGreyscale050 resource, so a Foreground set on a BadgeCount recolours the count.
            countText[!TextBlock.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
            countText.SetValue(TextBlock.LetterSpacingProperty, -0.264, BindingPriority.Template);
            countText.SetValue(TextBlock.LineHeightProperty, 16.0, BindingPriority.Template);
            // The text shown is the control's CountText property, not a number formatted here.
            countText[!TextBlock.TextProperty] = new TemplateBinding(BadgeCount.CountTextProperty);
            countText.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center, BindingPriority.Template);
            // The border is the template root, so it is the element that Width, Height and Padding
            // reach through the template bindings above.
            return border;
        }

        /// <summary>
        /// Parses the path data on every call and returns a new StreamGeometry each time.
        /// </summary>
        public static object BuildCheckMarkGeometry(IServiceProvider serviceProvider)
        {
            return StreamGeometry.Parse("M0.750031 6.10718L2.70003 8.61432C2.76583 8.69981 2.85014 8.76929 2.94664 8.81754C3.04313 8.86579 3.1493 8.89155 3.25717 8.89289C3.36331 8.89412 3.46839 8.87168 3.56476 8.8272C3.66114 8.78272 3.74639 8.71731 3.81432 8.63575L10.0357 1.10718");
        }

        /// <summary>
        /// Follows the same pattern as BuildCheckMarkGeometry with its own path data. Callers pick
        /// the size by choosing which factory's result they use.
        /// </summary>
        public static object BuildLargeCheckMarkGeometry(IServiceProvider serviceProvider)
        {
            return StreamGeometry.Parse("M0.750034 6.75002L3.09003 9.75859C3.16899 9.86118 3.27017 9.94456 3.38596 10.0025C3.50175 10.0604 3.62916 10.0913 3.75861 10.0929C3.88597 10.0944 4.01206 10.0674 4.12772 10.014C4.24337 9.96067 4.34567 9.88219 4.42718 9.78431L11.8929 0.750021");
        }
    }
}
