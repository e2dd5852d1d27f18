/*
 * Builds two control themes in code and adds them to the resources of a Styles set, each keyed by
 * the control type it targets, which is the key Avalonia uses to find a control's default theme.
 * The day-button theme lays out a day number above a streak icon inside a rounded border. Nested
 * styles react to the button's IsSelectable and IsSelected properties by enabling it, greying its
 * text or shading its border. The month-selector theme docks a previous and a next button around a
 * month caption, each bound to a property on the selector.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    /// <summary>
    /// Both themes are created once, when the Styles instance is constructed, so every control
    /// resolving its theme from these resources shares the same ControlTheme objects.
    /// </summary>
    public IxbeToTheme()
    {
        // The fixed 36 by 60 size leaves room for the content: 4 padding plus 2 border on each
        // side uses 12, giving an inner area 24 wide, enough for the 20-wide icon, and 48 tall,
        // holding the 20-tall icon, the 2 spacing and 26 for the caption text. The 2-pixel border
        // thickness is always reserved, so the content does not shift when selection adds a border
        // brush. The button starts disabled and is enabled only by the IsSelectable style below.
        Resources.Add(typeof(TeltetecCalendarDayButton), new ControlTheme()
        {
            TargetType = typeof(TeltetecCalendarDayButton),
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 36d),
                new Setter(Layoutable.HeightProperty, 60d),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                new Setter(InputElement.IsEnabledProperty, false),
                new Setter(TemplatedControl.FontWeightProperty, FontWeight.Light),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(4d)),
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8d)),
                new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<TeltetecCalendarDayButton>((control, scope) => new Border
                {
                    Name = "PART_Border",
                    [!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    [!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty),
                    [!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty),
                    [!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty),
                    Child = new StackPanel
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        Spacing = 2d,
                        Children =
                        {
                            new TextBlock
                            {
                                // The PART_DayText name is what the nested non-selectable style
                                // matches through Template() to grey the text. The text is bound
                                // to the button's Content, so the day number comes from whatever
                                // content the button is given.
                                Name = "PART_DayText",
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Center,
                                Classes = { "body-caption" },
                                [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("BrushGreyscale050"),
                                [!TextBlock.TextProperty] = new TemplateBinding(ContentControl.ContentProperty),
                            }.RegisterInNameScope(scope),
                            new TeltetecStreakIcon
                            {
                                Width = 20d,
                                Height = 20d,
                                [!TeltetecStreakIcon.KindProperty] = new TemplateBinding(TeltetecCalendarDayButton.DailyStreakKindProperty),
                                [!TeltetecStreakIcon.StreakLengthProperty] = new TemplateBinding(TeltetecCalendarDayButton.StreakLengthProperty),
                            }
                        }
                    }
                }.RegisterInNameScope(scope)))
            },
            Children =
            {
                new Style(x => x.Nesting().PropertyEquals(CalendarDayButton.IsSelectableProperty, true))
                {
                    // This style is what overrides the base IsEnabled setter of false. Without it,
                    // even selectable days would never take input.
                    Setters =
                    {
                        new Setter(InputElement.IsEnabledProperty, true)
                    }
                },
                new Style(x => x.Nesting().PropertyEquals(CalendarDayButton.IsSelectableProperty, false))
                {
                    Children =
                    {
                        new Style(x => x.Nesting().Template().OfType<TextBlock>().Name("PART_DayText"))
                        {
                            // For days that cannot be selected, this style sets the caption
                            // foreground to the lighter greyscale resource in place of the
                            // BrushGreyscale050 bound in the template.
                            Setters =
                            {
                                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale300"))
                            }
                        }
                    }
                },
                new Style(x => x.Nesting().PropertyEquals(CalendarDayButton.IsSelectedProperty, true))
                {
                    Children =
                    {
                        new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_Border"))
                        {
                            // This theme sets a border brush only here. In any other state the
                            // 2-pixel border is still laid out but has no brush of its own to
                            // draw.
                            Setters =
                            {
                                new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")),
                                new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale050")),
                            }
                        }
                    }
                }
            }
        });
        
        // The selector's template has no code of its own; each part is driven by a template
        // binding. The two CanGo properties enable or disable the arrow buttons, and
        // CalendarMonthText supplies the caption.
        Resources.Add(typeof(TeltetecMonthSelector), new ControlTheme
        {
            TargetType = typeof(TeltetecMonthSelector),
            Setters =
            {
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<TeltetecMonthSelector>((control, scope) => new DockPanel
                {
                    Height = 30d,
                    HorizontalSpacing = 16d,
                    Children =
                    {
                        new IconButton
                        {
                            // The arrow buttons are docked left and right, and the caption is
                            // added last with no dock. A DockPanel with default settings gives its
                            // last child the remaining space between the buttons, so moving the
                            // TextBlock earlier in the list would change the layout. The button
                            // content is given as an asset URI string to an SVG icon.
                            Name = "PART_PreviousMonthButton",
                            Classes =
                            {
                                "primary",
                                "xs"
                            },
                            Content = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrows-button-left.svg",
                            [DockPanel.DockProperty] = Dock.Left,
                            [!InputElement.IsEnabledProperty] =
                                new TemplateBinding(TeltetecMonthSelector.CanGoPreviousMonthProperty)
                        }.RegisterInNameScope(scope),
                        new IconButton
                        {
                            Name = "PART_NextMonthButton",
                            Classes =
                            {
                                "primary",
                                "xs"
                            },
                            Content = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrows-button-right.svg",
                            [DockPanel.DockProperty] = Dock.Right,
                            [!InputElement.IsEnabledProperty] =
                                new TemplateBinding(TeltetecMonthSelector.CanGoNextMonthProperty)
                        }.RegisterInNameScope(scope),
                        new TextBlock
                        {
                            Name = "PART_DateText",
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                            Classes =
                            {
                                "h4"
                            },
                            [!TextBlock.TextProperty] = new TemplateBinding(TeltetecMonthSelector.CalendarMonthTextProperty),
                        }.RegisterInNameScope(scope)
                    }
                }))
            }
        });
    }
}
