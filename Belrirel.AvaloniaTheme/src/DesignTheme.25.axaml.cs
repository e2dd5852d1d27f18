/*
 * Builds, in code, the control theme for SelectionRadioCard and fetches the fixed resource values
 * it needs. A local factory creates one nested style per size class; each sets the card height and
 * styles the border and the title and description text inside the template. Styles for the
 * checked, hover, pressed, focus and disabled states follow, and their order decides which look
 * wins when several apply. Static values are read once at build time through FindStaticResource,
 * while colours go through DynamicResourceExtension so they follow resource changes.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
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
        /// Returns a new theme on each call. The size styles and state styles sit under the same
        /// ControlTheme, so they are matched against the control that uses this theme.
        /// </summary>
        internal ControlTheme BuildSelectionRadioCardTheme()
        {
            // Selects the template child of the given type and name under the owner selector, so
            // these setters reach only parts of the card's own template.
            static Selector TemplatePart(Selector owner, Type type, string name)
                => owner.Template().OfType(type).Name(name);

            // Matches any TextBlock with the given name anywhere below the template's
            // PART_DockPanel, however deeply the template nests it.
            static Selector DockPanelText(Selector? x, string name)
                => TemplatePart(x.Nesting(), typeof(DockPanel), "PART_DockPanel").Descendant().OfType(typeof(TextBlock)).Name(name);

            // Turns one size variant into a nested style. For example, "s" gives a 56-high card,
            // border padding and radius from the small resources, a 16-point title and a 12-point
            // description. The padding and radius keys are resolved immediately, so a missing key
            // throws while the theme is being built.
            Style SizeStyle(string sizeClass, double height, string paddingKey, string cornerRadiusKey, double titleFontSize, double descriptionFontSize)
            {
                // Applies only while the card carries the given class, so a card with none of l,
                // m, s or xs keeps the base setters and the template's own sizes.
                return new Style(x => x.Nesting().Class(sizeClass))
                {
                    Setters = { new Setter(Layoutable.HeightProperty, height) },
                    Children =
                    {
                        new Style(x => TemplatePart(x.Nesting(), typeof(Border), "PART_Border"))
                        {
                            // These values come from FindStaticResource, so they are fixed when
                            // the theme is built and do not follow later resource changes.
                            Setters =
                            {
                                new Setter(Decorator.PaddingProperty, FindStaticResource(paddingKey)),
                                new Setter(Border.CornerRadiusProperty, FindStaticResource(cornerRadiusKey)),
                            },
                        },
                        new Style(x => TemplatePart(x.Nesting(), typeof(DockPanel), "PART_DockPanel")),
                        new Style(x => DockPanelText(x, "PART_Title"))
                        {
                            Setters =
                            {
                                new Setter(TextBlock.FontSizeProperty, titleFontSize),
                                new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                            },
                        },
                        new Style(x => DockPanelText(x, "PART_Description"))
                        {
                            Setters =
                            {
                                new Setter(TextBlock.FontSizeProperty, descriptionFontSize),
                                new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                            },
                        },
                    },
                };
            }

            // The extra-small variant is kept in a variable so that a single-line rule can be
            // added to it before it goes into the theme.
            var extraSmall = SizeStyle("xs", 52d, "SelectionCardExtraSmallTwoLinePadding", "SelectionCardSmallCornerRadius", 14d, 12d);
            // Matches only while the card is both "xs" and in the ":single-line" state. It sits
            // inside the xs style, so its border padding replaces the two-line padding set just
            // above.
            extraSmall.Children.Add(new Style(x => x.Nesting().Class(":single-line"))
            {
                Children =
                {
                    new Style(x => TemplatePart(x.Nesting(), typeof(Border), "PART_Border"))
                    {
                        // For an xs single-line card, the height stays 52 and only the border
                        // padding changes.
                        Setters = { new Setter(Decorator.PaddingProperty, FindStaticResource("SelectionCardExtraSmallSingleLinePadding")) },
                    },
                    new Style(x => TemplatePart(x.Nesting(), typeof(DockPanel), "PART_DockPanel")),
                },
            });

            // Base setters apply in every state. The border stays transparent at 2 units until a
            // state style below recolours it, so changing state never changes the outer size. Hand
            // cursor and no focus adorner are the defaults; focus is drawn by the focus-visible
            // style.
            var controlTheme = new ControlTheme(typeof(SelectionRadioCard))
            {
                Setters =
                {
                    new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale100")),
                    new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")),
                    new Setter(TemplatedControl.PaddingProperty, FindStaticResource("SelectionCardLargePadding")),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                    new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center),
                    new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Right),
                    new Setter(Control.FocusAdornerProperty, null),
                    new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
                    new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2.0, 2.0, 2.0, 2.0)),
                    new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(16.0, 16.0, 16.0, 16.0)),
                    new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(Colors.Transparent)),
                    new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<SelectionRadioCard>(BuildSelectionRadioCardTemplate)),
                },
                Children =
                {
                    SizeStyle("l", 72d, "SelectionCardLargePadding", "SelectionCardLargeCornerRadius", 16d, 14d),
                    SizeStyle("m", 64d, "SelectionCardLargePadding", "SelectionCardLargeCornerRadius", 16d, 14d),
                    SizeStyle("s", 56d, "SelectionCardSmallPadding", "SelectionCardSmallCornerRadius", 16d, 12d),
                    extraSmall,
                    new Style(x => TemplatePart(x.Nesting().Class(":checked"), typeof(Border), "PART_Border"))
                    {
                        // Checked look: a purple border and the GlowMedium shadow over the normal
                        // background.
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")),
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")),
                            new Setter(Border.BoxShadowProperty, FindStaticResource("GlowMedium")),
                        },
                    },
                    new Style(x => TemplatePart(x.Nesting().Class(":pointerover"), typeof(Border), "PART_Border"))
                    {
                        // Hover only lightens the border background; it does not touch the border
                        // colour.
                        Setters = { new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale600")) },
                    },
                    new Style(x => TemplatePart(x.Nesting().Class(":checked").Class(":pointerover"), typeof(Border), "PART_Border"))
                    {
                        // Restates the checked look for a card that is both checked and hovered.
                        // Because this style comes after the hover style, the hover background
                        // does not override the selected appearance.
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")),
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")),
                            new Setter(Border.BoxShadowProperty, FindStaticResource("GlowMedium")),
                        },
                    },
                    new Style(x => TemplatePart(x.Nesting().Class(":pressed"), typeof(Border), "PART_Border"))
                    {
                        // Declared after the checked and hover styles, so a pressed card shows
                        // this background even while it is checked.
                        Setters = { new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale500")) },
                    },
                    new Style(x => TemplatePart(x.Nesting().Class(":focus-visible"), typeof(Border), "PART_Border"))
                    {
                        // Keyboard focus draws a 4-unit grey border in place of the 2-unit one.
                        // Coming after pressed, it also resets the background to the base grey.
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")),
                            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale400")),
                            new Setter(Border.BorderThicknessProperty, new Thickness(4.0, 4.0, 4.0, 4.0)),
                        },
                    },
                    new Style(x => x.Nesting().Class(":disabled"))
                    {
                        Children =
                        {
                            new Style(x => TemplatePart(x.Nesting(), typeof(Border), "PART_Border"))
                            {
                                // Disabled cards keep the base background and do not show the
                                // hover or pressed colours.
                                Setters = { new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")) },
                            },
                            new Style(x => TemplatePart(x.Nesting(), typeof(TextBlock), "PART_Title"))
                            {
                                Setters = { new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale500")) },
                            },
                            new Style(x => TemplatePart(x.Nesting(), typeof(TextBlock), "PART_Description"))
                            {
                                Setters = { new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale500")) },
                            },
                            new Style(x => TemplatePart(x.Nesting(), typeof(ContentPresenter), "PART_ContentPresenter"))
                            {
                                // Dims content shown through the presenter to match the dimmed
                                // title and description.
                                Setters = { new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale500")) },
                            },
                        },
                    },
                },
            };

            // The caller owns the finished theme; nothing here stores it.
            return controlTheme;
        }

        /// <summary>
        /// Looks up a resource key once and returns its current value, so the setter holds a fixed
        /// value rather than a live reference.
        /// </summary>
        private object? FindStaticResource(string key)
        {
            // Checks this Styles' own resources first, so a key defined here wins over one with
            // the same name in the application.
            if (TryGetResource(key, null, out var value))
                return value;

            // Falls back to the running application's resources. If Application.Current is null,
            // this step is skipped.
            if (Application.Current is { } application && application.TryGetResource(key, null, out value))
                return value;

            // Failing loudly makes a missing or misspelt key stop theme construction instead of
            // leaving a setter with a null value.
            throw new KeyNotFoundException($"Static resource '{key}' not found.");
        }
    }
}
