/*
 * Defines how BelrirelTabItem looks within the DesignTheme styles. One method builds a templated
 * visual tree: a bordered horizontal row holding leading, header and trailing presenters. The
 * other builds a ControlTheme with idle-state setters, a deferred template factory, and nested
 * styles for hover, press, keyboard focus, disabled and selected states. Those styles reach into
 * the applied template by element type and part name (PART_Border, PART_HeaderPresenter,
 * PART_Underline), so the part names in a template are what the styles depend on. Colours mostly
 * come from dynamic resource keys, so they update when the resource dictionaries change.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia;
using CompiledAvaloniaXaml;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class XamlClosure_4
    {
        /// <summary>
        /// Builds one template instance per call and returns its root. The Border forwards the
        /// tab's padding, background, border brush, thickness and corner radius through template
        /// bindings, so the theme's setters and state styles reach the visuals without setting them
        /// directly.
        /// </summary>
        public static object Build_148(IServiceProvider provideValueTarget)
        {
            // The context holds the root object being built; IntermediateRoot is set to the new
            // Border before the method returns it.
            XamlIlContext.Context<Belrirel.AvaloniaTheme.DesignTheme> context = CreateContext(provideValueTarget);
            context.IntermediateRoot = new Border
            {
                Name = "PART_Border",
                [!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue(),
                [!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue(),
                [!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue(),
                [!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue(),
                [!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue(),
                Child = new StackPanel
                {
                    Name = "PART_ContentPanel",
                    Orientation = Orientation.Horizontal,
                    Spacing = 6.0,
                    Children = { 
                        new ContentPresenter
                        {
                            // The part names are what the theme's selectors match on. Renaming
                            // PART_HeaderPresenter or PART_Border would silently stop the hover,
                            // press, focus, disabled and selected styles from applying. Leading
                            // and trailing bind IsVisible through ObjectConverters.IsNotNull, so a
                            // null Leading or Trailing value hides its presenter rather than
                            // leaving an empty slot. With all three presenters visible, the
                            // 6-pixel spacing adds 12 pixels of gaps.
                            Name = "PART_LeadingPresenter",
                            VerticalAlignment = VerticalAlignment.Center,
                            [!ContentPresenter.ContentProperty] = new TemplateBinding(BelrirelTabItem.LeadingProperty).ProvideValue(),
                            [!Visual.IsVisibleProperty] = new TemplateBinding(BelrirelTabItem.LeadingProperty) { Converter = ObjectConverters.IsNotNull }.ProvideValue(),
                        }, 
                        new ContentPresenter
                        {
                            Name = "PART_HeaderPresenter",
                            VerticalAlignment = VerticalAlignment.Center,
                            [!ContentPresenter.ContentProperty] = new TemplateBinding(HeaderedContentControl.HeaderProperty).ProvideValue(),
                            [!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(HeaderedContentControl.HeaderTemplateProperty).ProvideValue(),
                        }, 
                        new ContentPresenter
                        {
                            Name = "PART_TrailingPresenter",
                            VerticalAlignment = VerticalAlignment.Center,
                            [!ContentPresenter.ContentProperty] = new TemplateBinding(BelrirelTabItem.TrailingProperty).ProvideValue(),
                            [!Visual.IsVisibleProperty] = new TemplateBinding(BelrirelTabItem.TrailingProperty) { Converter = ObjectConverters.IsNotNull }.ProvideValue(),
                        }
                    }
                }
            };
            // The caller receives the Border as an object; template bindings attach once the tree
            // is hosted by a templated BelrirelTabItem.
            return context.IntermediateRoot;
        }

        /// <summary>
        /// Builds the control theme for BelrirelTabItem. The base setters define the idle look, and
        /// the nested styles override parts of the template by name for each pseudo-class.
        /// </summary>
        public static unsafe object Build_149(IServiceProvider provideValueTarget)
        {
            // The context is passed to each DynamicResourceExtension and to the deferred template
            // factory, so resource lookups and template building share one service provider.
            XamlIlContext.Context<Belrirel.AvaloniaTheme.DesignTheme> context = CreateContext(provideValueTarget);
            return new ControlTheme
            {
                TargetType = typeof(BelrirelTabItem),
                Setters =
                {
                    new Setter
                    {
                        // The background and border brush below use alpha 0, which makes them
                        // fully transparent. The 2-pixel border therefore always takes up layout
                        // space but stays invisible until the :focus-visible style colours it, so
                        // gaining focus does not shift the tab's size. With Padding 16 horizontal
                        // and 6 vertical, the tab is content height plus 16 tall (6+6 padding, 2+2
                        // border) and content width plus 36 wide. MinHeight 0 lets that height
                        // stand on its own. FocusAdorner is null, so the purple border is the only
                        // focus cue.
                        Property = TemplatedControl.FontFamilyProperty,
                        Value = GlobalFonts.Montserrat
                    },
                    new Setter
                    {
                        Property = TemplatedControl.FontSizeProperty,
                        Value = 14.0
                    },
                    new Setter
                    {
                        Property = TemplatedControl.FontWeightProperty,
                        Value = FontWeight.SemiBold
                    },
                    new Setter
                    {
                        Property = TemplatedControl.BackgroundProperty,
                        Value = new ImmutableSolidColorBrush(Color.FromArgb(0, 255, 255, 255))
                    },
                    new Setter
                    {
                        Property = TemplatedControl.ForegroundProperty,
                        Value = ((IBinding)new DynamicResourceExtension("BrushGreyscale300").ProvideValue(context))!
                    },
                    new Setter
                    {
                        Property = TemplatedControl.BorderThicknessProperty,
                        Value = new Thickness(2.0)
                    },
                    new Setter
                    {
                        Property = TemplatedControl.BorderBrushProperty,
                        Value = new ImmutableSolidColorBrush(Color.FromArgb(0, 255, 255, 255))
                    },
                    new Setter
                    {
                        Property = TemplatedControl.CornerRadiusProperty,
                        Value = new CornerRadius(8.0)
                    },
                    new Setter
                    {
                        Property = TemplatedControl.PaddingProperty,
                        Value = new Thickness(16.0, 6.0)
                    },
                    new Setter
                    {
                        Property = Layoutable.MinHeightProperty,
                        Value = 0.0
                    },
                    new Setter
                    {
                        Property = InputElement.CursorProperty,
                        Value = new Cursor(StandardCursorType.Hand)
                    },
                    new Setter
                    {
                        Property = Control.FocusAdornerProperty,
                        Value = null
                    },
                    new Setter
                    {
                        Property = TemplatedControl.TemplateProperty,
                        Value = new ControlTemplate
                        {
                            Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)(&Build_150), context)
                        }
                    }
                },
                Children =
                {
                    new Style
                    {
                        // Nesting() stands for the themed BelrirelTabItem itself. Not(:selected)
                        // plus :pointerover limits the hover colour to unselected tabs. Template()
                        // then moves into the tab's template to find the ContentPresenter named
                        // PART_HeaderPresenter. Only the header presenter's Foreground is set, so
                        // leading and trailing content keep the foreground inherited from the tab.
                        Selector = ((Selector?)null).Nesting().Not(((Selector?)null).Class(":selected")).Class(":pointerover")
                            .Template().OfType(typeof(ContentPresenter)).Name("PART_HeaderPresenter"),
                        Setters = {
                            new Setter
                            {
                                // Overrides the Greyscale300 foreground inherited from the tab's
                                // own Foreground setter for the header presenter only.
                                Property = ContentPresenter.ForegroundProperty,
                                Value = ((IBinding)new DynamicResourceExtension("BrushPurple400").ProvideValue(context))!
                            }
                        }
                    },
                    new Style
                    {
                        Selector = ((Selector?)null).Nesting().Class(":pressed").Template().OfType(typeof(Border)).Name("PART_Border"),
                        Setters = {
                            new Setter
                            {
                                // While the pointer is pressed, only the Border's background
                                // changes, from transparent to Greyscale800; its size and border
                                // stay the same.
                                Property = Border.BackgroundProperty,
                                Value = ((IBinding)new DynamicResourceExtension("BrushGreyscale800").ProvideValue(context))!
                            }
                        }
                    },
                    new Style
                    {
                        Selector = ((Selector?)null).Nesting().Class(":pressed").Template().OfType(typeof(ContentPresenter)).Name("PART_HeaderPresenter"),
                        Setters = {
                            new Setter
                            {
                                // Pairs the light Greyscale050 header text with the dark pressed
                                // background.
                                Property = ContentPresenter.ForegroundProperty,
                                Value = ((IBinding)new DynamicResourceExtension("BrushGreyscale050").ProvideValue(context))!
                            }
                        }
                    },
                    new Style
                    {
                        Selector = ((Selector?)null).Nesting().Class(":focus-visible").Template().OfType(typeof(Border)).Name("PART_Border"),
                        Setters = {
                            new Setter
                            {
                                // Fills the otherwise transparent 2-pixel border with the same
                                // purple used for hover and selection, but only when focus arrived
                                // by keyboard (:focus-visible), not by pointer.
                                Property = Border.BorderBrushProperty,
                                Value = ((IBinding)new DynamicResourceExtension("BrushPurple400").ProvideValue(context))!
                            }
                        }
                    },
                    new Style
                    {
                        Selector = ((Selector?)null).Nesting().Class(":disabled").Template().OfType(typeof(Border)).Name("PART_Border"),
                        Setters = {
                            new Setter
                            {
                                // Opacity on PART_Border applies to its whole subtree, so all
                                // three presenters fade to 40% together.
                                Property = Visual.OpacityProperty,
                                Value = 0.4
                            }
                        }
                    },
                    new Style
                    {
                        Selector = ((Selector?)null).Nesting().Class(":selected").Template().OfType(typeof(Border)).Name("PART_Underline"),
                        Setters = {
                            new Setter
                            {
                                // Makes a Border named PART_Underline fully opaque and purple
                                // while the tab is selected. The Opacity setter only has a visible
                                // effect if that element's default opacity is below 1.
                                Property = Visual.OpacityProperty,
                                Value = 1.0
                            },
                            new Setter
                            {
                                Property = Border.BackgroundProperty,
                                Value = ((IBinding)new DynamicResourceExtension("BrushPurple400").ProvideValue(context))!
                            }
                        }
                    },
                    new Style
                    {
                        Selector = ((Selector?)null).Nesting().Class(":selected").Template().OfType(typeof(ContentPresenter)).Name("PART_HeaderPresenter"),
                        Setters = {
                            new Setter
                            {
                                // Keeps the header purple while selected, whether or not the
                                // pointer is over it, since the hover style above excludes
                                // selected tabs.
                                Property = ContentPresenter.ForegroundProperty,
                                Value = ((IBinding)new DynamicResourceExtension("BrushPurple400").ProvideValue(context))!
                            }
                        }
                    }
                }
            };
        }
    }
}
