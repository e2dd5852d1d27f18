/*
 * Builds a control theme for CalendarDayButton in code and adds it to these styles. The base
 * setters give each day cell a fixed 45 by 45 size, centre it and start it disabled, and install a
 * template: a rounded Border holding the day text and a small check icon. Nested styles react to
 * the button's own properties and pseudo-classes. They enable and bold a selectable day, fill a
 * selected day with the primary colour and colour a score bar line. Because they use
 * PropertyEquals and pseudo-class selectors, the look follows those values whenever they change at
 * run time.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
    /// <summary>
    /// The whole theme is assembled in the constructor, so it is complete as soon as the instance
    /// exists and nothing has to be called on it afterwards.
    /// </summary>
    public BelrirelTheme()
    {
        // The collection expression holds a single ControlTheme, so this adds exactly one entry to
        // the styles.
        this.AddRange(
        [
            new ControlTheme(typeof(CalendarDayButton))
            {
                // These base values apply to every day. IsEnabled starts false, so a day ignores
                // input unless the IsSelectable style below turns it back on. Padding is zero so
                // the template's Border fills the whole 45 by 45 cell.
                Setters =
                {
                    new Setter
                    {
                        // The sizes are written as 45.0 so the boxed Setter value is a double,
                        // matching the type of the Width and Height properties.
                        Property=Layoutable.WidthProperty,
                        Value=45.0
                    },
                    new Setter
                    {
                        Property=Layoutable.HeightProperty,
                        Value=45.0
                    },
                    new Setter
                    {
                        Property=Layoutable.HorizontalAlignmentProperty,
                        Value=HorizontalAlignment.Center
                    },
                    new Setter
                    {
                        Property=Layoutable.VerticalAlignmentProperty,
                        Value=VerticalAlignment.Center
                    },
                    new Setter
                    {
                        Property=InputElement.IsEnabledProperty,
                        Value=false
                    },
                    new Setter
                    {
                        Property=TemplatedControl.FontWeightProperty,
                        Value=FontWeight.Light
                    },
                    new Setter
                    {
                        Property=TemplatedControl.PaddingProperty,
                        Value=new Thickness(0.0,0.0,0.0,0.0)
                    },
                    new Setter
                    {
                        Property=TemplatedControl.BorderThicknessProperty,
                        Value=new Thickness(2.0,2.0,2.0,2.0)
                    },
                    new Setter
                    {
                        Property=TemplatedControl.CornerRadiusProperty,
                        Value=new CornerRadius(4.0,4.0,4.0,4.0)
                    },
                    new Setter
                    {
                        Property=TemplatedControl.TemplateProperty,
                        Value=new FuncControlTemplate<CalendarDayButton>((button, scope) => new Border
                        {
                            Name="PART_Border",
                            HorizontalAlignment=HorizontalAlignment.Stretch,
                            VerticalAlignment=VerticalAlignment.Stretch,
                            [!Border.BackgroundProperty]=new TemplateBinding(TemplatedControl.BackgroundProperty),
                            [!Border.CornerRadiusProperty]=new TemplateBinding(TemplatedControl.CornerRadiusProperty),
                            Child=new Panel
                            {
                                Children=
                                {
                                    new TextBlock
                                    {
                                        // The text shows Content through a template binding. The
                                        // check Path is visible only while IsCompleted is true,
                                        // and its top margin of -4 lifts the 10-unit-high icon 4
                                        // units above the top of the cell.
                                        Name="PART_DayText",
                                        HorizontalAlignment=HorizontalAlignment.Center,
                                        VerticalAlignment=VerticalAlignment.Center,
                                        [!TextBlock.TextProperty]=new TemplateBinding(ContentControl.ContentProperty),
                                    }.RegisterInNameScope(scope),
                                    new Path
                                    {
                                        Name="PART_Check",
                                        [!Path.IsVisibleProperty]=new TemplateBinding(CalendarDayButton.IsCompletedProperty),
                                        Height=10,
                                        Margin=new Thickness(0, -4, 0, 0),
                                        HorizontalAlignment=HorizontalAlignment.Center,
                                        VerticalAlignment=VerticalAlignment.Top,
                                        Data=GlobalIcons.CheckRound,
                                        [!Path.FillProperty]=new DynamicResourceExtension("SuccessBrush"),
                                    }.RegisterInNameScope(scope)
                                }
                            }
                        }.RegisterInNameScope(scope))
                    }
                },
                Children =
                {
                    new Style(x=>x.Nesting().PropertyEquals(CalendarDayButton.IsSelectableProperty, true))
                    {
                        // These setters apply only while IsSelectable is true. The background
                        // 0x00FFFFFF has an alpha byte of 00, so it draws nothing but is still a
                        // non-null brush. That lets the template's Border, which binds to
                        // Background, take pointer hits across the whole cell and not just over
                        // the text.
                        Setters =
                        {
                            new Setter
                            {
                                // This undoes the base IsEnabled false, so a day becomes clickable
                                // exactly when it is selectable.
                                Property=InputElement.IsEnabledProperty,
                                Value=true
                            },
                            new Setter
                            {
                                Property=TemplatedControl.FontWeightProperty,
                                Value=FontWeight.Bold
                            },
                            new Setter
                            {
                                Property=TemplatedControl.BackgroundProperty,
                                Value=new ImmutableSolidColorBrush(0x00FFFFFF)
                            }
                        }
                    },
                    new Style(x=>x.Nesting().PropertyEquals(CalendarDayButton.IsSelectedProperty, true))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // This style is declared after the IsSelectable one, so when a day
                                // is both selectable and selected, its PrimaryColor background
                                // replaces the transparent one. PrimaryColor is a dynamic
                                // resource, so it is looked up again if the resource changes.
                                Property=Visual.OpacityProperty,
                                Value=1.0
                            },
                            new Setter
                            {
                                Property=TemplatedControl.BackgroundProperty,
                                Value=new DynamicResourceExtension("PrimaryColor")
                            }
                        },
                        Children =
                        {
                            new Style(x=>x.Nesting().Template().OfType<Path>().Name("PART_Check"))
                            {
                                // This selector reaches into the template for the Path named
                                // PART_Check, but only on a selected button. A selected, completed
                                // day therefore shows its check in this fill over the primary
                                // background instead of SuccessBrush.
                                Setters =
                                {
                                    new Setter
                                    {
                                        // The alpha byte is FF, so this white fill is fully
                                        // opaque.
                                        Property=Path.FillProperty,
                                        Value=new ImmutableSolidColorBrush(0xFFFFFFFF)
                                    }
                                }
                            }
                        }
                    },
                    new Style(x=>x.Nesting().Class(":bad-score").Template().OfType<Line>().Name("PART_ScoreBar"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // Each of the four score styles matches a Line named PART_ScoreBar
                                // inside the template while the button carries one pseudo-class; a
                                // leading colon in Class matches a pseudo-class. Each style sets
                                // only Stroke, and every colour has alpha FF. If two score
                                // pseudo-classes are set at once, the style declared later wins.
                                // For example, :bad-score together with :good-score gives the
                                // :good-score stroke 0xFF006400.
                                Property=Shape.StrokeProperty,
                                Value=new ImmutableSolidColorBrush(0xFFFF0000)
                            }
                        }
                    },
                    new Style(x=>x.Nesting().Class(":average-score").Template().OfType<Line>().Name("PART_ScoreBar"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // This stroke is used for :average-score unless a later score
                                // style also matches.
                                Property=Shape.StrokeProperty,
                                Value=new ImmutableSolidColorBrush(0xFFFF4500)
                            }
                        }
                    },
                    new Style(x=>x.Nesting().Class(":good-score").Template().OfType<Line>().Name("PART_ScoreBar"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // This stroke is used for :good-score and overrides the bad and
                                // average strokes when they are set together with it.
                                Property=Shape.StrokeProperty,
                                Value=new ImmutableSolidColorBrush(0xFF006400)
                            }
                        }
                    },
                    new Style(x=>x.Nesting().Class(":perfect-score").Template().OfType<Line>().Name("PART_ScoreBar"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // This is the last score style, so whenever :perfect-score is set,
                                // this stroke wins over any other score pseudo-class on the same
                                // button.
                                Property=Shape.StrokeProperty,
                                Value=new ImmutableSolidColorBrush(0xFFB8860B)
                            }
                        }
                    }
                }
            }
        ]);
    }
}
