/*
 * Builds the control theme that styles the Chip control, covering its brushes, border, pill-shaped
 * corners, padding, minimum height and text metrics. The theme is built as a single object graph.
 * Its base setters give a purple primary look. Nested styles keyed on chip classes then override
 * those values for a small size, solid, subtle and outline fills, status roles and card-game
 * states. Colours come from dynamic resource keys, so the hosting resource tree must define them.
 * The chip's template content is built later through a deferred factory that receives the same
 * service provider Build_6 was given.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class XamlClosure_4
    {
        /// <summary>
        /// Wraps a resource key in a new DynamicResourceExtension each time it is called. The key
        /// is looked up against the resources visible from the styled chip, not here. A setter that
        /// uses it therefore follows later changes to that resource instead of keeping a colour
        /// captured at build time.
        /// </summary>
        private static DynamicResourceExtension DynamicResource(string key) => new DynamicResourceExtension(key);

        /// <summary>
        /// Returns a new brush on every call, so no brush instance is shared between setters. The
        /// colour is a packed ARGB value whose alpha byte is zero, so the brush paints nothing.
        /// Variants use it as a border brush to keep a 1-pixel border slot that stays invisible,
        /// and the outline variant uses it as a fill.
        /// </summary>
        private static IBrush TransparentWhite() => new ImmutableSolidColorBrush(0x00FFFFFFu);

        /// <summary>
        /// Needs unsafe because it takes the address of Build_7 as a managed function pointer for
        /// the template factory. The serviceProvider is not read here; it is only passed on, so the
        /// deferred template content can build its controls with the same context. Each call
        /// returns a new ControlTheme, and nothing is cached between calls.
        /// </summary>
        public static unsafe object Build_6(IServiceProvider serviceProvider)
        {
            // When several nested styles below match the same chip, the one listed later wins for
            // each property it sets. Take classes "subtle success s". The "s" group sets padding
            // 7,3. "success" sets BrushSuccess500, a border of 1 and padding 12,6, and "success s"
            // makes it 8,4. "subtle" resets the background to BrushPurple100, and "subtle success"
            // ends it at BrushSuccess100 with BrushSuccess800 text. The result is padding 8,4 on a
            // success tint. The base chip is not hit-testable and not focusable, so by these
            // setters alone it takes no pointer or keyboard input.
            var theme = new ControlTheme
            {
                TargetType = typeof(Chip),
                Setters =
                {
                    new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushPurple500")),
                    new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                    new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("GradientPurple1")),
                    new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                    new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10000)),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(11, 5)),
                    new Setter(Layoutable.MinHeightProperty, 32d),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                    new Setter(InputElement.IsHitTestVisibleProperty, false),
                    new Setter(InputElement.FocusableProperty, false),
                    new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                    {
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(
                            (IntPtr)(delegate*<IServiceProvider, object>)&Build_7,
                            serviceProvider)
                    }),
                },
                Children =
                {
                    new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Text"))
                    {
                        // Sets the default text to 14 semibold on an 18 line height. With one line
                        // of text the base chip is 18 + 2×5 padding + 2×2 border = 32 tall, which
                        // equals its MinHeight of 32. A role variant gives the same 18 + 2×6 + 2×1
                        // = 32. The "m" style just after this repeats these values. Because the
                        // "s" group comes later, a chip with both "m" and "s" still gets the small
                        // 12/16 text.
                        Setters =
                        {
                            new Setter(TextBlock.FontSizeProperty, 14d),
                            new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                            new Setter(TextBlock.LineHeightProperty, 18d),
                        }
                    },
                    new Style(x => x.Nesting().Class("m").Template().OfType<TextBlock>().Name("PART_Text"))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.FontSizeProperty, 14d),
                            new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                            new Setter(TextBlock.LineHeightProperty, 18d),
                        }
                    },
                    new Style(x => x.Nesting().Class("s"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(7, 3)),
                            new Setter(Layoutable.MinHeightProperty, 24d),
                        },
                        Children =
                        {
                            new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Text"))
                            {
                                // Small text is 12 semibold on a 16 line height. The PART_Layout
                                // spacing of 3 is only set under "s" in this theme. A small
                                // outline chip shows how padding combines. "warning s" gives
                                // padding 8,4, but the later "outline s" gives 7,3, and the
                                // outline border is 2. The height is 16 + 2×3 + 2×2 = 26, which
                                // clears the "s" MinHeight of 24. A small role chip with no fill
                                // class is 16 + 2×4 + 2×1 = 26.
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 12d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                    new Setter(TextBlock.LineHeightProperty, 16d),
                                }
                            },
                            new Style(x => x.Nesting().Template().OfType<StackPanel>().Name("PART_Layout"))
                            {
                                Setters =
                                {
                                    new Setter(StackPanel.SpacingProperty, 3d),
                                }
                            },
                        }
                    },

                    // Solid variants
                    new Style(x => x.Nesting().Class("solid").Class("primary"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushPurple500")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                            new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("GradientPurple1")),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(11, 5)),
                        }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("primary").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(7, 3)) }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("neutral"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushGreyscale700")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("neutral").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("success"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushSuccess500")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("success").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("warning"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushWarning400")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale900")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("warning").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("error"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushError400")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("error").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("info"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushInfo400")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("solid").Class("info").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },

                    // Role variants without an explicit fill style
                    new Style(x => x.Nesting().Class("neutral"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushGreyscale700")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("neutral").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },
                    new Style(x => x.Nesting().Class("success"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushSuccess500")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("success").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },
                    new Style(x => x.Nesting().Class("warning"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushWarning400")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale900")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("warning").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },
                    new Style(x => x.Nesting().Class("error"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushError400")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("error").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },
                    new Style(x => x.Nesting().Class("info"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushInfo400")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale050")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("info").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },

                    // Subtle variants
                    new Style(x => x.Nesting().Class("subtle"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushPurple100")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushPurple700")),
                            new Setter(TemplatedControl.BorderBrushProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6)),
                        }
                    },
                    new Style(x => x.Nesting().Class("subtle").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)) }
                    },
                    new Style(x => x.Nesting().Class("subtle").Class("primary"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushPurple100")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushPurple700")),
                        }
                    },
                    new Style(x => x.Nesting().Class("subtle").Class("neutral"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushGreyscale100")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale800")),
                        }
                    },
                    new Style(x => x.Nesting().Class("subtle").Class("success"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushSuccess100")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushSuccess800")),
                        }
                    },
                    new Style(x => x.Nesting().Class("subtle").Class("warning"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushWarning200")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushWarning800")),
                        }
                    },
                    new Style(x => x.Nesting().Class("subtle").Class("error"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushError100")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushError900")),
                        }
                    },
                    new Style(x => x.Nesting().Class("subtle").Class("info"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushInfo100")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushInfo800")),
                        }
                    },

                    // Outline variants
                    new Style(x => x.Nesting().Class("outline"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BackgroundProperty, TransparentWhite()),
                            new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("GradientPurple1")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushPurple050")),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(11, 5)),
                        }
                    },
                    new Style(x => x.Nesting().Class("outline").Class("s"))
                    {
                        Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(7, 3)) }
                    },
                    new Style(x => x.Nesting().Class("outline").Class("primary"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("GradientPurple1")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushPurple050")),
                        }
                    },
                    new Style(x => x.Nesting().Class("outline").Class("neutral"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("BrushGreyscale300")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale100")),
                        }
                    },
                    new Style(x => x.Nesting().Class("outline").Class("success"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("BrushSuccess500")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushSuccess050")),
                        }
                    },
                    new Style(x => x.Nesting().Class("outline").Class("warning"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("BrushWarning400")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushWarning050")),
                        }
                    },
                    new Style(x => x.Nesting().Class("outline").Class("error"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("BrushError400")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushError050")),
                        }
                    },
                    new Style(x => x.Nesting().Class("outline").Class("info"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.BorderBrushProperty, DynamicResource("BrushInfo400")),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushInfo050")),
                        }
                    },

                    // Card game state variants
                    new Style(x => x.Nesting().Class("teltetec"))
                    {
                        Setters =
                        {
                            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8)),
                            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                            new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 4)),
                            new Setter(Layoutable.MinHeightProperty, 0d),
                            new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale900")),
                            new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushTeltetecCheck")),
                        },
                        Children =
                        {
                            new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_Text"))
                            {
                                // The teltetec group comes after the "s" group, so a chip with both
                                // classes takes 14/18 text from here, not 12/16. Its padding of 8
                                // by 4, border of 0 and corner radius of 8 also override every
                                // earlier size, role and fill style. MinHeight 0 lets the chip
                                // shrink to its content: 18 + 2×4 = 26 with no border.
                                Setters =
                                {
                                    new Setter(TextBlock.FontSizeProperty, 14d),
                                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                                    new Setter(TextBlock.LineHeightProperty, 18d),
                                }
                            },
                        }
                    },
                    new Style(x => x.Nesting().Class("teltetec").Class("check"))
                    {
                        Setters = { new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushTeltetecCheck")) }
                    },
                    new Style(x => x.Nesting().Class("teltetec").Class("fold"))
                    {
                        Setters = { new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushTeltetecFold")) }
                    },
                    new Style(x => x.Nesting().Class("teltetec").Class("raise"))
                    {
                        Setters = { new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushTeltetecBet1")) }
                    },
                    new Style(x => x.Nesting().Class("teltetec").Class("bet-1"))
                    {
                        Setters = { new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushTeltetecBet1")) }
                    },
                    new Style(x => x.Nesting().Class("teltetec").Class("bet-2"))
                    {
                        Setters = { new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushTeltetecBet2")) }
                    },
                    new Style(x => x.Nesting().Class("teltetec").Class("bet-3"))
                    {
                        Setters = { new Setter(TemplatedControl.BackgroundProperty, DynamicResource("BrushTeltetecBet3")) }
                    },
                }
            };

            // The caller receives the fully populated theme, and no setter value has been resolved
            // yet. Among the card-game states, the base "teltetec" style already uses
            // BrushTeltetecCheck, so "check" gives the same background as no state class. "raise"
            // and "bet-1" both use BrushTeltetecBet1. If a chip carries more than one state class,
            // the style listed last decides the background. For example, "fold" and "bet-2"
            // together give BrushTeltetecBet2, because the bet-2 style comes after the fold style.
            return theme;
        }
    }
}
