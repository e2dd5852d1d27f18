/*
 * Builds the Avalonia control theme for Chip, which has no members of its own, so its whole look
 * comes from the class names set on each chip. Nested styles match size classes ("s", "m"), look
 * classes ("solid", "subtle", "outline", "filled", "teltetec") and status classes, including
 * teltetec's "check", "fold", "raise" and "bet-1" to "bet-3". They set brushes by resource key,
 * border thickness, padding, minimum height and text size. Small static helpers each build one
 * kind of nested style, so the theme reads as one list of selector-and-value entries whose
 * position decides which value wins. Build_19 takes a service provider and returns the finished
 * theme as object.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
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
        /// <summary>
        /// Builds the control theme for Chip. Its template comes from Builders.BuildChipTemplate, which must contain
        /// a TextBlock named PART_Text and a StackPanel named PART_Layout, or else the text and
        /// spacing styles below match nothing. The base setters give the same result as "solid
        /// primary", so a chip with no class looks like that.
        /// </summary>
        private static object Build_19(IServiceProvider provider)
        {
            // Order here is significant: when several nested styles match the same chip, the later
            // one wins for each property. The bare status styles ("success" and the rest) sit
            // above "subtle", "outline", "filled" and "teltetec", so a look class can override a
            // status's background, border and padding, and the look-plus-status pair can then set
            // the final colours. Every ".s" padding style has to follow the style whose padding it
            // replaces. Padding is always matched to border thickness so the outer size stays the
            // same across looks. At medium size the outer inset is 13 wide and 7 high: solid
            // primary and outline are 11+2 and 5+2, flat is 12+1 and 6+1, filled is 13+0 and 7+0.
            // That gives a height of 7+18+7 = 32, which is MinHeight. At small size the inset is 9
            // wide and 5 high (7+2, 8+1, 9+0), so the height is 5+16+5 = 26.
            var controlTheme = new ControlTheme
            {
                TargetType = typeof(Chip),
                Setters =
                {
                    DynamicSetter(TemplatedControl.BackgroundProperty, "BrushPurple500"),
                    DynamicSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale050"),
                    DynamicSetter(TemplatedControl.BorderBrushProperty, "GradientPurple1"),
                    new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                    new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10000)),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(11, 5)),
                    new Setter(Layoutable.MinHeightProperty, 32d),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                    new Setter(InputElement.IsHitTestVisibleProperty, false),
                    new Setter(InputElement.FocusableProperty, false),
                    new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(Builders.BuildChipTemplate)),
                },
                Children =
                {
                    TextStyle(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Text"), 14d, 18d),
                    TextStyle(x => x.Nesting().Class("m").Template().OfType<TextBlock>().Name("PART_Text"), 14d, 18d),
                    new Style(x => x.Nesting().Class("s"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(7, 3)),
                            new Setter(Layoutable.MinHeightProperty, 24d),
                        },
                        Children =
                        {
                            TextStyle(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Text"), 12d, 16d),
                            new Style(x => x.Nesting().Template().OfType<StackPanel>().Name("PART_Layout"))
                            {
                                Setters = { new Setter(StackPanel.SpacingProperty, 3d) },
                            },
                        },
                    },

                    new Style(x => x.Nesting().Class("solid").Class("primary"))
                    {
                        Setters =
                        {
                            DynamicSetter(TemplatedControl.BackgroundProperty, "BrushPurple500"),
                            DynamicSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale050"),
                            DynamicSetter(TemplatedControl.BorderBrushProperty, "GradientPurple1"),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(11, 5)),
                        },
                    },
                    PaddingStyle(x => x.Nesting().Class("solid").Class("primary").Class("s"), new Thickness(7, 3)),
                    FlatStyle(x => x.Nesting().Class("solid").Class("neutral"), "BrushGreyscale700", "BrushGreyscale050"),
                    PaddingStyle(x => x.Nesting().Class("solid").Class("neutral").Class("s"), new Thickness(8, 4)),
                    FlatStyle(x => x.Nesting().Class("solid").Class("success"), "BrushSuccess500", "BrushGreyscale050"),
                    PaddingStyle(x => x.Nesting().Class("solid").Class("success").Class("s"), new Thickness(8, 4)),
                    FlatStyle(x => x.Nesting().Class("solid").Class("warning"), "BrushWarning400", "BrushGreyscale900"),
                    PaddingStyle(x => x.Nesting().Class("solid").Class("warning").Class("s"), new Thickness(8, 4)),
                    FlatStyle(x => x.Nesting().Class("solid").Class("error"), "BrushError400", "BrushGreyscale050"),
                    PaddingStyle(x => x.Nesting().Class("solid").Class("error").Class("s"), new Thickness(8, 4)),
                    FlatStyle(x => x.Nesting().Class("solid").Class("info"), "BrushInfo400", "BrushGreyscale050"),
                    PaddingStyle(x => x.Nesting().Class("solid").Class("info").Class("s"), new Thickness(8, 4)),

                    FlatStyle(x => x.Nesting().Class("neutral"), "BrushGreyscale700", "BrushGreyscale050"),
                    PaddingStyle(x => x.Nesting().Class("neutral").Class("s"), new Thickness(8, 4)),
                    FlatStyle(x => x.Nesting().Class("success"), "BrushSuccess500", "BrushGreyscale050"),
                    PaddingStyle(x => x.Nesting().Class("success").Class("s"), new Thickness(8, 4)),
                    FlatStyle(x => x.Nesting().Class("warning"), "BrushWarning400", "BrushGreyscale900"),
                    PaddingStyle(x => x.Nesting().Class("warning").Class("s"), new Thickness(8, 4)),
                    FlatStyle(x => x.Nesting().Class("error"), "BrushError400", "BrushGreyscale050"),
                    PaddingStyle(x => x.Nesting().Class("error").Class("s"), new Thickness(8, 4)),
                    FlatStyle(x => x.Nesting().Class("info"), "BrushInfo400", "BrushGreyscale050"),
                    PaddingStyle(x => x.Nesting().Class("info").Class("s"), new Thickness(8, 4)),

                    FlatStyle(x => x.Nesting().Class("subtle"), "BrushPurple100", "BrushPurple700"),
                    PaddingStyle(x => x.Nesting().Class("subtle").Class("s"), new Thickness(8, 4)),
                    PairStyle(x => x.Nesting().Class("subtle").Class("primary"), TemplatedControl.BackgroundProperty, "BrushPurple100", "BrushPurple700"),
                    PairStyle(x => x.Nesting().Class("subtle").Class("neutral"), TemplatedControl.BackgroundProperty, "BrushGreyscale100", "BrushGreyscale800"),
                    PairStyle(x => x.Nesting().Class("subtle").Class("success"), TemplatedControl.BackgroundProperty, "BrushSuccess100", "BrushSuccess800"),
                    PairStyle(x => x.Nesting().Class("subtle").Class("warning"), TemplatedControl.BackgroundProperty, "BrushWarning200", "BrushWarning800"),
                    PairStyle(x => x.Nesting().Class("subtle").Class("error"), TemplatedControl.BackgroundProperty, "BrushError100", "BrushError900"),
                    PairStyle(x => x.Nesting().Class("subtle").Class("info"), TemplatedControl.BackgroundProperty, "BrushInfo100", "BrushInfo800"),

                    new Style(x => x.Nesting().Class("outline"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent)),
                            DynamicSetter(TemplatedControl.BorderBrushProperty, "GradientPurple1"),
                            DynamicSetter(TemplatedControl.ForegroundProperty, "BrushPurple050"),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(11, 5)),
                        },
                    },
                    PaddingStyle(x => x.Nesting().Class("outline").Class("s"), new Thickness(7, 3)),
                    PairStyle(x => x.Nesting().Class("outline").Class("primary"), TemplatedControl.BorderBrushProperty, "GradientPurple1", "BrushPurple050"),
                    PairStyle(x => x.Nesting().Class("outline").Class("neutral"), TemplatedControl.BorderBrushProperty, "BrushGreyscale300", "BrushGreyscale100"),
                    PairStyle(x => x.Nesting().Class("outline").Class("success"), TemplatedControl.BorderBrushProperty, "BrushSuccess500", "BrushSuccess050"),
                    PairStyle(x => x.Nesting().Class("outline").Class("warning"), TemplatedControl.BorderBrushProperty, "BrushWarning400", "BrushWarning050"),
                    PairStyle(x => x.Nesting().Class("outline").Class("error"), TemplatedControl.BorderBrushProperty, "BrushError400", "BrushError050"),
                    PairStyle(x => x.Nesting().Class("outline").Class("info"), TemplatedControl.BorderBrushProperty, "BrushInfo400", "BrushInfo050"),

                    new Style(x => x.Nesting().Class("filled"))
                    {
                        Setters =
                        {
                            DynamicSetter(TemplatedControl.BackgroundProperty, "BrushPurple900"),
                            new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(Colors.Transparent)),
                            DynamicSetter(TemplatedControl.ForegroundProperty, "BrushPurple200"),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(13, 7)),
                        },
                    },
                    PaddingStyle(x => x.Nesting().Class("filled").Class("s"), new Thickness(9, 5)),
                    PairStyle(x => x.Nesting().Class("filled").Class("primary"), TemplatedControl.BackgroundProperty, "BrushPurple900", "BrushPurple200"),
                    PairStyle(x => x.Nesting().Class("filled").Class("neutral"), TemplatedControl.BackgroundProperty, "BrushGreyscale900", "BrushGreyscale200"),
                    PairStyle(x => x.Nesting().Class("filled").Class("success"), TemplatedControl.BackgroundProperty, "BrushSuccess900", "BrushSuccess200"),
                    PairStyle(x => x.Nesting().Class("filled").Class("warning"), TemplatedControl.BackgroundProperty, "BrushWarning900", "BrushWarning200"),
                    PairStyle(x => x.Nesting().Class("filled").Class("error"), TemplatedControl.BackgroundProperty, "BrushError900", "BrushError200"),
                    PairStyle(x => x.Nesting().Class("filled").Class("info"), TemplatedControl.BackgroundProperty, "BrushInfo900", "BrushInfo200"),

                    new Style(x => x.Nesting().Class("teltetec"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8)),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)),
                            new Setter(Layoutable.MinHeightProperty, 0d),
                            DynamicSetter(TemplatedControl.ForegroundProperty, "BrushGreyscale900"),
                            DynamicSetter(TemplatedControl.BackgroundProperty, "BrushTeltetecCheck"),
                        },
                        Children =
                        {
                            TextStyle(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Text"), 14d, 18d),
                        },
                    },
                    BackgroundStyle(x => x.Nesting().Class("teltetec").Class("check"), "BrushTeltetecCheck"),
                    BackgroundStyle(x => x.Nesting().Class("teltetec").Class("fold"), "BrushTeltetecFold"),
                    BackgroundStyle(x => x.Nesting().Class("teltetec").Class("raise"), "BrushTeltetecBet1"),
                    BackgroundStyle(x => x.Nesting().Class("teltetec").Class("bet-1"), "BrushTeltetecBet1"),
                    BackgroundStyle(x => x.Nesting().Class("teltetec").Class("bet-2"), "BrushTeltetecBet2"),
                    BackgroundStyle(x => x.Nesting().Class("teltetec").Class("bet-3"), "BrushTeltetecBet3"),
                },
            };
            // Each call builds a new ControlTheme with its own Style and Setter objects. Take a
            // chip with "outline success". The bare "success" style first gives it a Success500
            // background, a transparent border 1 wide and 11-plus-1 padding of 12,6. Then
            // "outline" sets a transparent background, a GradientPurple1 border 2 wide and 11,5
            // padding. Last, "outline success" turns the border to BrushSuccess500 and the text to
            // BrushSuccess050. Adding "s" gives 8,4 from "success s" and then 7,3 from "outline
            // s", so the outer inset stays 9 by 5.
            return controlTheme;
        }

        /// <summary>
        /// Targets the PART_Text TextBlock inside the template, so the font settings land on the
        /// text and not on the chip. Weight is always SemiBold; only size and line height change.
        /// Line height is the text's share of the chip height in the inset sums: 18 at medium and
        /// 16 at small. The teltetec style carries its own 14-over-18 text style listed after the
        /// "s" entry. A chip with both "teltetec" and "s" therefore keeps 14-over-18 text and
        /// teltetec's 8,4 padding, and with border 0 and MinHeight 0 its height is 4+18+4 = 26.
        /// </summary>
        private static Style TextStyle(Func<Selector?, Selector> selector, double fontSize, double lineHeight) =>
            new Style(selector)
            {
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, fontSize),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                    new Setter(TextBlock.LineHeightProperty, lineHeight),
                },
            };

        /// <summary>
        /// Sets padding alone, leaving brushes and border thickness to whatever matched earlier.
        /// Pairing it with the border width keeps the small outer inset at 9 by 5. Flat looks have
        /// a border of 1, so they use 8,4. Solid primary and outline have a border of 2, so they
        /// use 7,3. Filled has no border, so it uses 9,5. A chip with "neutral s" gets 12,6 from
        /// the neutral FlatStyle and then 8,4 here, because this entry comes after it. The plain
        /// "s" style sets 7,3 and MinHeight 24, but it sits before every status and look style, so
        /// their padding replaces its padding.
        /// </summary>
        private static Style PaddingStyle(Func<Selector?, Selector> selector, Thickness padding) =>
            new Style(selector)
            {
                Setters = { new Setter(TemplatedControl.PaddingProperty, padding) },
            };

        /// <summary>
        /// Sets a transparent border 1 wide with 12,6 padding, so a flat chip keeps the 13 by 7
        /// medium inset of a bordered chip while showing no border line. Background and foreground
        /// come from the two resource keys, in that order. The same helper serves both "solid
        /// &lt;status&gt;" and the bare status with the same keys, so "solid success" and "success"
        /// look alike. Because it also sets border brush, thickness and padding, a status style
        /// listed before a look style loses those values to that look and keeps only what the later
        /// pair style restores.
        /// </summary>
        private static Style FlatStyle(Func<Selector?, Selector> selector, string background, string foreground) =>
            new Style(selector)
            {
                Setters =
                {
                    DynamicSetter(TemplatedControl.BackgroundProperty, background),
                    DynamicSetter(TemplatedControl.ForegroundProperty, foreground),
                    new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(Colors.Transparent)),
                    new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                },
            };

        /// <summary>
        /// Sets one brush property chosen by the caller, plus the foreground, and leaves border
        /// thickness and padding to the look style listed before it. Subtle and filled pairs pass
        /// BackgroundProperty, and outline pairs pass BorderBrushProperty, so an outline chip keeps
        /// its transparent fill and only its ring and text change colour. For example, "filled
        /// warning" ends with a BrushWarning900 background and BrushWarning200 text from this
        /// entry. It also keeps the transparent border 0 wide and the 13,7 padding set by "filled",
        /// giving a height of 7+18+7 = 32.
        /// </summary>
        private static Style PairStyle(Func<Selector?, Selector> selector, AvaloniaProperty property, string resourceKey, string foreground) =>
            new Style(selector)
            {
                Setters =
                {
                    DynamicSetter(property, resourceKey),
                    DynamicSetter(TemplatedControl.ForegroundProperty, foreground),
                },
            };

        /// <summary>
        /// Swaps only the background. The teltetec foreground, radius and padding come from the
        /// teltetec base style above it.
        /// </summary>
        private static Style BackgroundStyle(Func<Selector?, Selector> selector, string background) =>
            new Style(selector)
            {
                Setters = { DynamicSetter(TemplatedControl.BackgroundProperty, background) },
            };
    }
}
