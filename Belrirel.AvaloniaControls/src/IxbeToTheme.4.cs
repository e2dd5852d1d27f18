/*
 * Builds the control theme for DrillActionButton: a default 156 by 56 size, hand cursor and side
 * padding, a template whose content is built later by Build_18, and nested styles that restyle
 * named template parts for the compact "s" class and for the pointer-over, pressed, disabled and
 * committed states. Build_17 pushes the new theme onto the shared context as parent before adding
 * anything. The compiled bindings and dynamic resources in the committed style are resolved
 * through that context. It pops the theme just before returning. The same context is handed to the
 * deferred template factory, so Build_18 runs with this service provider when a button
 * instantiates its template.
 */
#pragma warning disable CS0169, CS0414, CS0649
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
namespace Belrirel.AvaloniaControls
{
    public partial class IxbeToTheme : Styles
    {
        private partial class bt
        {
            /// <summary>
            /// Takes the XAML service provider and returns the finished ControlTheme typed as
            /// object; each call creates a new theme with its own setters, brushes and cursor
            /// instances.
            /// </summary>
            public static unsafe object Build_17(global::System.IServiceProvider isp)
            {
                var context = CreateContext(isp);
                var theme = new ControlTheme();
                // The theme stays on the context's parent stack while every setter and style is
                // added, so the ProvideValue calls further down run with it as the current parent;
                // PopParent before the return balances this push.
                context.PushParent(theme);
                // Setters added directly to the theme are the base defaults for every
                // DrillActionButton; values set locally on a button take precedence over them.
                theme.TargetType = typeof(DrillActionButton);
                // Default size is 156 by 56; the "s" class below replaces it with 88 by 48 while
                // the class is present.
                theme.Add(new Setter
                {
                    Property = Layoutable.WidthProperty,
                    Value = 156d
                });
                theme.Add(new Setter
                {
                    Property = Layoutable.HeightProperty,
                    Value = 56d
                });
                theme.Add(new Setter
                {
                    Property = InputElement.CursorProperty,
                    Value = new Cursor(StandardCursorType.Hand)
                });
                // Thickness order is left, top, right, bottom, so this gives 4 units on each side
                // and none above or below.
                theme.Add(new Setter
                {
                    Property = TemplatedControl.PaddingProperty,
                    Value = new Thickness(4, 0, 4, 0)
                });
                // The template content is not built here: the function pointer to Build_18 and the
                // context are wrapped in a deferred factory, which calls Build_18 each time a
                // button needs its visual tree.
                theme.Add(new Setter
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new ControlTemplate
                    {
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>(
                            (nint)(delegate* <IServiceProvider, object>)&Build_18, context)
                    }
                });
                // Matches the themed button while it carries the class "s". The nested child
                // styles start again from that same button with Nesting and reach into its
                // template to shrink the face corners, the title and sub-text fonts, and the
                // accent bar.
                theme.Add(new Style
                {
                    Selector = Selectors.Class(Selectors.Nesting(null), "s"),
                    Setters =
                    {
                        new Setter { Property = Layoutable.WidthProperty, Value = 88d },
                        new Setter { Property = Layoutable.HeightProperty, Value = 48d }
                    },
                    Children =
                    {
                        new Style
                        {
                            // For the compact size, the Border named PART_Face gets a 13.2 radius
                            // on all four corners.
                            Selector = Selectors.Name(
                                Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_Face"),
                            Setters =
                            {
                                new Setter
                                {
                                    Property = Border.CornerRadiusProperty,
                                    Value = new CornerRadius(13.2, 13.2, 13.2, 13.2)
                                }
                            }
                        },
                        new Style
                        {
                            Selector = Selectors.Name(
                                Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(TextBlock)), "PART_Title"),
                            Setters =
                            {
                                new Setter { Property = TextBlock.FontSizeProperty, Value = 18d }
                            }
                        },
                        new Style
                        {
                            Selector = Selectors.Name(
                                Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(TextBlock)), "PART_SubText"),
                            Setters =
                            {
                                new Setter { Property = TextBlock.FontSizeProperty, Value = 12d }
                            }
                        },
                        new Style
                        {
                            Selector = Selectors.Name(
                                Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_Accent"),
                            Setters =
                            {
                                new Setter { Property = Layoutable.HeightProperty, Value = 3.6 }
                            }
                        }
                    }
                });
                // While the pointer is over the button, the face background becomes a vertical
                // gradient. The start point (0,0) and end point (0,1) are relative, so the
                // gradient runs from the top edge to the bottom edge whatever the face size. Each
                // stop colour is a packed ARGB value read by Color.FromUInt32.
                theme.Add(new Style
                {
                    Selector = Selectors.Name(
                        Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")),
                            typeof(Border)), "PART_Face"),
                    Setters =
                    {
                        new Setter
                        {
                            Property = Border.BackgroundProperty,
                            Value = new LinearGradientBrush
                            {
                                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                                EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
                                GradientStops =
                                {
                                    new GradientStop
                                    {
                                        // Offsets 0 and 1 put the two colours at the very top and
                                        // very bottom, with a linear blend between them.
                                        Offset = 0,
                                        Color = Color.FromUInt32(4281216568u)
                                    },
                                    new GradientStop
                                    {
                                        Offset = 1,
                                        Color = Color.FromUInt32(4279966499u)
                                    }
                                }
                            }
                        }
                    }
                });
                // While pressed, the face gets a 2-unit top margin, which moves it down and takes
                // 2 units off its height. Its shadow is replaced by four parsed shadows: two outer
                // and two inset.
                theme.Add(new Style
                {
                    Selector = Selectors.Name(
                        Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")),
                            typeof(Border)), "PART_Face"),
                    Setters =
                    {
                        new Setter
                        {
                            // Left, right and bottom margins are 0, so only the vertical position
                            // and height of the face change.
                            Property = Layoutable.MarginProperty,
                            Value = new Thickness(0, 2, 0, 0)
                        },
                        new Setter
                        {
                            Property = Border.BoxShadowProperty,
                            Value = BoxShadows.Parse(
                                "0 6 12 0 #94000000, 0 2 0 0 #99000000, inset 0 -22 22 -16 #75000000, inset 0 2 0 0 #1FFFFFFF")
                        }
                    }
                });
                // Only the PART_Face border is dimmed to 0.45 while the button is disabled.
                // Anything drawn inside that Border is dimmed with it, because opacity applies to
                // a visual's children.
                theme.Add(new Style
                {
                    Selector = Selectors.Name(
                        Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":disabled")),
                            typeof(Border)), "PART_Face"),
                    Setters =
                    {
                        new Setter
                        {
                            Property = Visual.OpacityProperty,
                            Value = 0.45
                        }
                    }
                });
                // While the button has the :committed pseudo-class, the face takes its background
                // and shadow from the button's own properties, the accent bar is hidden, and the
                // title and sub-text foregrounds come from resources. This style is added after
                // the pointer-over style, and Avalonia gives later styles precedence. So when both
                // match, the committed background is the one shown.
                theme.Add(new Style
                {
                    Selector = Selectors.Class(Selectors.Nesting(null), ":committed"),
                    Children =
                    {
                        new Style
                        {
                            Selector = Selectors.Name(
                                Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_Face"),
                            Setters =
                            {
                                new Setter
                                {
                                    // The binding walks up from the PART_Face Border to the
                                    // nearest DrillActionButton ancestor, level 0, which is the
                                    // templated button. It reads CommittedFaceBrush from that
                                    // button, so changing that property updates the face while the
                                    // button stays committed.
                                    Property = Border.BackgroundProperty,
                                    Value = new CompiledBindingExtension(new CompiledBindingPathBuilder()
                                            .Ancestor(typeof(DrillActionButton), 0)
                                            .Property(DrillActionButton.CommittedFaceBrushProperty,
                                                PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                                            .Build())
                                        .ProvideValue(context)
                                },
                                new Setter
                                {
                                    Property = Border.BoxShadowProperty,
                                    Value = new CompiledBindingExtension(new CompiledBindingPathBuilder()
                                            .Ancestor(typeof(DrillActionButton), 0)
                                            .Property(DrillActionButton.CommittedShadowProperty,
                                                PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                                            .Build())
                                        .ProvideValue(context)
                                }
                            }
                        },
                        new Style
                        {
                            Selector = Selectors.Name(
                                Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_Accent"),
                            Setters =
                            {
                                new Setter { Property = Visual.IsVisibleProperty, Value = false }
                            }
                        },
                        new Style
                        {
                            Selector = Selectors.Name(
                                Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(TextBlock)), "PART_Title"),
                            Setters =
                            {
                                new Setter
                                {
                                    // The brush is looked up by key through the resource scope of
                                    // the TextBlock. Because the lookup is dynamic, it follows
                                    // later changes to that resource instead of being fixed at
                                    // build time.
                                    Property = TextBlock.ForegroundProperty,
                                    Value = new DynamicResourceExtension("BrushGreyscale900").ProvideValue(context)
                                }
                            }
                        },
                        new Style
                        {
                            Selector = Selectors.Name(
                                Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(TextBlock)), "PART_Sub"),
                            Setters =
                            {
                                new Setter
                                {
                                    // Uses the same dynamic lookup as the title, with its own
                                    // resource key, for the TextBlock that this selector names.
                                    Property = TextBlock.ForegroundProperty,
                                    Value = new DynamicResourceExtension("BrushGreyscale800").ProvideValue(context)
                                }
                            }
                        }
                    }
                });
                // Removes the theme pushed onto the parent stack at the start, leaving the
                // context's stack as it was before this build.
                context.PopParent();
                return theme;
            }
        }
    }
}
