/*
 * Builds the WizardStep control theme in code: base setters, three size variants, and state styles
 * that recolor named parts of the control's template. CreateWizardStepTheme assembles the tree,
 * calling CreateSizeStyle once per size class. It uses TemplatePart to build selectors, and
 * Dynamic and FindStaticResource to supply values. Brushes are dynamic resource references, so
 * they follow later resource changes, while padding and corner radius are fetched once, when the
 * theme is built. State styles come after the size and default part styles, so where several match
 * the same property, the later one takes effect.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme: Styles
{
    /// <summary>
    /// Returns a new ControlTheme on each call, so every caller gets its own style tree rather than
    /// a shared one.
    /// </summary>
    private ControlTheme CreateWizardStepTheme()
    {
        // The base setters for height and padding match the "m" size style, so a step with no size
        // class gets the medium height and padding.
        return new ControlTheme(typeof(WizardStep))
        {
            Setters =
            {
                new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch),
                new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Top),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
                new Setter(Control.FocusAdornerProperty, null),
                new Setter(Layoutable.HeightProperty, 64d),
                new Setter(TemplatedControl.PaddingProperty, FindStaticResource("WizardStepMediumPadding")),
                new Setter(TemplatedControl.CornerRadiusProperty, FindStaticResource("WizardStepMediumCornerRadius")),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<WizardStep>(BuildWizardStepTemplate)),
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                new Setter(TemplatedControl.BorderBrushProperty, Dynamic("BrushGreyscale800")),
            },
            Children =
            {
                CreateSizeStyle("s", 56, "WizardStepSmallPadding", "WizardStepSmallCornerRadius",
                    18, 10, 2, 14, FontWeight.Medium, 18.2, 0.14),
                CreateSizeStyle("m", 64, "WizardStepMediumPadding", "WizardStepMediumCornerRadius",
                    24, 12, 4, 12, FontWeight.SemiBold, 15.6, -0.264),
                CreateSizeStyle("l", 80, "WizardStepLargePadding", "WizardStepLargeCornerRadius",
                    28, 14, 4, 16, FontWeight.SemiBold, 19.2, 0),

                new Style(TemplatePart<Border>("PART_Indicator"))
                {
                    Setters =
                    {
                        new Setter(Border.BackgroundProperty, Brushes.Transparent),
                        new Setter(Border.BorderBrushProperty, Dynamic("BrushGreyscale800")),
                    }
                },
                new Style(TemplatePart<TextBlock>("PART_Label"))
                {
                    Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale400")) }
                },
                new Style(TemplatePart<TextBlock>("PART_Value"))
                {
                    Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale100")) }
                },
                new Style(x => x.Nesting().Class(":pending").Template().OfType<TextBlock>().Name("PART_Label"))
                {
                    Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale600")) }
                },
                new Style(x => x.Nesting().Class(":pending").Template().OfType<TextBlock>().Name("PART_Value"))
                {
                    Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale600")) }
                },

                new Style(x => x.Nesting().Class(":active"))
                {
                    Setters =
                    {
                        new Setter(TemplatedControl.BackgroundProperty, Dynamic("BrushGreyscale800")),
                        new Setter(TemplatedControl.BorderBrushProperty, Dynamic("BrushPurple500")),
                    },
                    Children =
                    {
                        new Style(TemplatePart<Border>("PART_Indicator"))
                        {
                            // Only the indicator's border turns purple here. Its background stays
                            // transparent from the earlier default PART_Indicator style, giving an
                            // outlined ring.
                            Setters = { new Setter(Border.BorderBrushProperty, Dynamic("BrushPurple500")) }
                        },
                    }
                },

                new Style(x => x.Nesting().Class(":done"))
                {
                    Setters =
                    {
                        new Setter(TemplatedControl.BackgroundProperty, Dynamic("BrushGreyscale800")),
                        new Setter(TemplatedControl.BorderBrushProperty, Brushes.Transparent),
                    },
                    Children =
                    {
                        new Style(TemplatePart<Border>("PART_Indicator"))
                        {
                            // Fills the indicator purple and shows PART_Check and PART_Edit. Among
                            // the styles shown, this is the only state that sets either part
                            // visible.
                            Setters =
                            {
                                new Setter(Border.BackgroundProperty, Dynamic("BrushPurple500")),
                                new Setter(Border.BorderBrushProperty, Dynamic("BrushPurple500")),
                            }
                        },
                        new Style(TemplatePart<Path>("PART_Check"))
                        {
                            Setters = { new Setter(Visual.IsVisibleProperty, true) }
                        },
                        new Style(TemplatePart<TextBlock>("PART_Edit"))
                        {
                            Setters = { new Setter(Visual.IsVisibleProperty, true) }
                        },
                    }
                },

                new Style(x => x.Nesting().Class(":pointerover"))
                {
                    Setters =
                    {
                        new Setter(TemplatedControl.BackgroundProperty, Dynamic("BrushGreyscale800")),
                        new Setter(TemplatedControl.BorderBrushProperty, Dynamic("BrushGreyscale500")),
                    },
                    Children =
                    {
                        new Style(TemplatePart<TextBlock>("PART_Label"))
                        {
                            // These colors match the defaults, but because this style comes after
                            // the :pending styles, a pending step under the pointer shows the
                            // normal label and value colors instead of the greyed ones.
                            Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale400")) }
                        },
                        new Style(TemplatePart<TextBlock>("PART_Value"))
                        {
                            Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale100")) }
                        },
                    }
                },

                new Style(x => x.Nesting().Class(":pressed"))
                {
                    Setters =
                    {
                        new Setter(TemplatedControl.BackgroundProperty, Dynamic("BrushGreyscale700")),
                        new Setter(TemplatedControl.BorderBrushProperty, Dynamic("BrushGreyscale500")),
                    },
                    Children =
                    {
                        new Style(TemplatePart<TextBlock>("PART_Label"))
                        {
                            // As with :pointerover, this style comes after :pending, so pressing a
                            // pending step restores the normal label and value colors. The
                            // background is one shade lighter than in the active, done and hover
                            // states.
                            Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale400")) }
                        },
                        new Style(TemplatePart<TextBlock>("PART_Value"))
                        {
                            Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale100")) }
                        },
                    }
                },

                new Style(x => x.Nesting().Class(":disabled"))
                {
                    Setters =
                    {
                        new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)),
                    },
                    Children =
                    {
                        new Style(TemplatePart<TextBlock>("PART_Label"))
                        {
                            // This is the last child, so its greyed label and value colors win
                            // over :pointerover and :pressed when those also match. The cursor
                            // switches from the base Hand to Arrow.
                            Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale600")) }
                        },
                        new Style(TemplatePart<TextBlock>("PART_Value"))
                        {
                            Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("BrushGreyscale600")) }
                        },
                    }
                },
            }
        };
    }

    /// <summary>
    /// Builds one nested style that applies when the step carries the given class. It sets the
    /// outer height, padding and corner radius, sizes the indicator and check, sets the text stack
    /// spacing, and sets the value text typography. For example, "s" gives height 56, an 18×18
    /// indicator, a 10×10 check, spacing 2, and 14-point Medium value text with line height 18.2
    /// and letter spacing 0.14.
    /// </summary>
    private Style CreateSizeStyle(string sizeClass, double height, string paddingKey, string cornerRadiusKey,
        double indicatorSize, double checkSize, double textSpacing,
        double valueFontSize, FontWeight valueFontWeight, double valueLineHeight, double valueLetterSpacing)
    {
        // Padding and corner radius are resolved immediately through FindStaticResource, so the
        // keys must already be reachable in resources when the theme is constructed.
        return new Style(x => x.Nesting().Class(sizeClass))
        {
            Setters =
            {
                new Setter(Layoutable.HeightProperty, height),
                new Setter(TemplatedControl.PaddingProperty, FindStaticResource(paddingKey)),
                new Setter(TemplatedControl.CornerRadiusProperty, FindStaticResource(cornerRadiusKey)),
            },
            Children =
            {
                new Style(TemplatePart<Border>("PART_Indicator"))
                {
                    // The indicator is forced square, with the same value used for width and
                    // height.
                    Setters =
                    {
                        new Setter(Layoutable.WidthProperty, indicatorSize),
                        new Setter(Layoutable.HeightProperty, indicatorSize),
                    }
                },
                new Style(TemplatePart<Path>("PART_Check"))
                {
                    Setters =
                    {
                        new Setter(Layoutable.WidthProperty, checkSize),
                        new Setter(Layoutable.HeightProperty, checkSize),
                    }
                },
                new Style(TemplatePart<StackPanel>("PART_TextStack"))
                {
                    Setters = { new Setter(StackPanel.SpacingProperty, textSpacing) }
                },
                new Style(TemplatePart<TextBlock>("PART_Value"))
                {
                    Setters =
                    {
                        new Setter(TextBlock.FontSizeProperty, valueFontSize),
                        new Setter(TextBlock.FontWeightProperty, valueFontWeight),
                        new Setter(TextBlock.LineHeightProperty, valueLineHeight),
                        new Setter(TextBlock.LetterSpacingProperty, valueLetterSpacing),
                    }
                },
            }
        };
    }

    /// <summary>
    /// Returns a selector builder that appends, to whatever the enclosing style selects, a step
    /// into the control's template and a match on a part of type T with the given name. Inside the
    /// :active style, for example, it yields the active WizardStep's templated part. OfType matches
    /// the exact type, so a subclass of T carrying the name would not match.
    /// </summary>
    private static Func<Selector?, Selector> TemplatePart<T>(string name) where T : Control =>
        x => x.Nesting().Template().OfType<T>().Name(name);

    /// <summary>
    /// Wraps the key in a DynamicResourceExtension, so a setter using it looks the key up when the
    /// style is applied and updates whenever the resource changes.
    /// </summary>
    private static object Dynamic(string key) => new DynamicResourceExtension(key);

    /// <summary>
    /// Returns the resource's value at the moment of the call. It does not track later changes,
    /// unlike Dynamic.
    /// </summary>
    private object? FindStaticResource(string key)
    {
        // The theme's own resources are searched first, so a key defined here takes precedence
        // over one of the same name at application level.
        if (TryGetResource(key, null, out var value))
            return value;
        // Falls back to the current application's resources when one exists. If neither lookup
        // finds the key, AvaloniaProperty.UnsetValue is returned as the setter's value.
        return Application.Current is { } app && app.TryGetResource(key, null, out value)
            ? value
            : AvaloniaProperty.UnsetValue;
    }
}
