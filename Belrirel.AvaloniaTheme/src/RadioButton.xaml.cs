/*
 * Builds the Avalonia control theme that styles every RadioButton under this design theme. Base
 * setters supply the colors, alignment, hand cursor and template, and the template's content comes
 * from BuildRadioButtonTemplate. Nested styles then act on the template's named ellipses
 * (PART_OuterHalo, PART_Ring, PART_CheckGlyph) and on PART_ContentPresenter. The s and m classes
 * change sizes and spacing, and the pseudo-class styles change the brushes for hover, keyboard
 * focus, press, disabled and checked. When several styles set the same property, Avalonia uses the
 * one declared later, so the order of the Children entries decides which state wins.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme
{
    /// <summary>
    /// Colors come from DynamicResourceExtension keys, which are looked up in the resource tree
    /// when the control is styled and follow later changes to those resources. The background is
    /// #00FFFFFF, which has zero alpha and so is transparent. FocusAdorner is set to null, so
    /// keyboard focus shows only through the :focus-visible brushes below. The template is passed
    /// as a Func rather than a built tree, so each RadioButton gets its own template instance.
    /// </summary>
    private ControlTheme __Build_RadioButton() => new ControlTheme
    {
        TargetType = typeof(RadioButton),
        Setters =
        {
            // Foreground="{DynamicResource BrushGreyscale100}"
            new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale100")),
            
            // Background="#00FFFFFF"
            new Setter(TemplatedControl.BackgroundProperty, new Avalonia.Media.Immutable.ImmutableSolidColorBrush(Avalonia.Media.Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF))),
            
            // HorizontalAlignment="Left"
            new Setter(Layoutable.HorizontalAlignmentProperty, Avalonia.Layout.HorizontalAlignment.Left),
            
            // VerticalContentAlignment="Center"
            new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center),
            
            // HorizontalContentAlignment="Left"
            new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Left),
            
            // Cursor="Hand"
            new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
            
            // FocusAdorner="{x:Null}"
            new Setter(Control.FocusAdornerProperty, null),
            
            new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
            {
                Content = new Func<IServiceProvider, object>(BuildRadioButtonTemplate)
            })
        },
        
        Children =
        {
            // .s
            new Style(s => s.Nesting().Class("s"))
            {
                // With the s class the halo is fixed at 20x20. The halo, ring and glyph all get
                // the same 2,2 left/top margin, so the three ellipses shift together and stay
                // lined up.
                Children =
                {
                    new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                    {
                        // Sets the gap between the glyph area and the label: 8 px with the s
                        // class, against 12 px with the m class.
                        Setters = { new Setter(Layoutable.MarginProperty, new Thickness(8, 0, 0, 0)) }
                    },
                    new Style(x => x.Nesting().Template().OfType<Ellipse>().Name("PART_OuterHalo"))
                    {
                        Setters =
                        {
                            new Setter(Layoutable.WidthProperty, 20d),
                            new Setter(Layoutable.HeightProperty, 20d),
                            new Setter(Layoutable.MarginProperty, new Thickness(2, 2, 0, 0))
                        }
                    },
                    new Style(x => x.Nesting().Template().OfType<Ellipse>().Name("PART_Ring"))
                    {
                        Setters = { new Setter(Layoutable.MarginProperty, new Thickness(2, 2, 0, 0)) }
                    },
                    new Style(x => x.Nesting().Template().OfType<Ellipse>().Name("PART_CheckGlyph"))
                    {
                        Setters = { new Setter(Layoutable.MarginProperty, new Thickness(2, 2, 0, 0)) }
                    }
                }
            },

            // .m
            new Style(s => s.Nesting().Class("m"))
            {
                Children =
                {
                    new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                    {
                        // The m class only widens the label gap and sets the halo to 24x24. It
                        // does not touch the ring or glyph, so those keep the margins from the
                        // template.
                        Setters = { new Setter(Layoutable.MarginProperty, new Thickness(12, 0, 0, 0)) }
                    },
                    new Style(x => x.Nesting().Template().OfType<Ellipse>().Name("PART_OuterHalo"))
                    {
                        Setters =
                        {
                            new Setter(Layoutable.WidthProperty, 24d),
                            new Setter(Layoutable.HeightProperty, 24d)
                        }
                    }
                }
            },
            
			// :pointerover
			new Style(s => s.Nesting().Class(":pointerover").Template().OfType<Ellipse>().Name("PART_OuterHalo"))
			{
				Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushGreyscale700")) }
			},
			new Style(s => s.Nesting().Class(":pointerover").Template().OfType<Ellipse>().Name("PART_Ring"))
			{
				Setters = { new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale300")) }
			},

			// :focus-visible
			new Style(s => s.Nesting().Class(":focus-visible").Template().OfType<Ellipse>().Name("PART_OuterHalo"))
			{
				Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushGreyscale600")) }
			},
			new Style(s => s.Nesting().Class(":focus-visible").Template().OfType<Ellipse>().Name("PART_Ring"))
			{
				Setters = { new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale300")) }
			},

			// :pressed
			new Style(s => s.Nesting().Class(":pressed").Template().OfType<Ellipse>().Name("PART_OuterHalo"))
			{
				Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushGreyscale500")) }
			},
			new Style(s => s.Nesting().Class(":pressed").Template().OfType<Ellipse>().Name("PART_Ring"))
			{
				Setters = { new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale300")) }
			},

			// :pointerover, :focus-visible, :pressed
			new Style(s => Selectors.Or(
				s.Nesting().Class(":pointerover"),
				s.Nesting().Class(":focus-visible"),
				s.Nesting().Class(":pressed")))
			{
				// One Or selector sets the lighter foreground for hover, focus and press, since
				// all three use the same brush. The :checked block never sets Foreground, so
				// checked buttons also get this color. The :disabled style is declared after this
				// one, so a disabled control that still matches one of these states shows the
				// disabled foreground instead.
				Setters = { new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")) }
			},

			// :disabled
			new Style(s => s.Nesting().Class(":disabled"))
			{
				Setters = { new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")) },
				Children =
				{
					new Style(x => x.Nesting().Template().OfType<Ellipse>().Name("PART_OuterHalo"))
					{
						// The halo is filled with transparent #00FFFFFF, which hides it. This
						// style comes after the hover, focus and press styles, so the hidden halo
						// wins over their fills if both match.
						Setters = { new Setter(Shape.FillProperty, new Avalonia.Media.Immutable.ImmutableSolidColorBrush(Avalonia.Media.Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF))) }
					},
					new Style(x => x.Nesting().Template().OfType<Ellipse>().Name("PART_Ring"))
					{
						Setters = { new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale700")) }
					},
					new Style(x => x.Nesting().Template().OfType<Ellipse>().Name("PART_CheckGlyph"))
					{
						Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushGreyscale700")) }
					}
				}
			},

			// :checked
			new Style(s => s.Nesting().Class(":checked"))
			{
				Children =
				{
					new Style(x => x.Nesting().Template().OfType<Ellipse>().Name("PART_Ring"))
					{
						// A checked button gets a purple ring and glyph. The nested hover, focus
						// and press styles below keep the ring and glyph at BrushPurple400 and
						// vary only the halo fill, from BrushPurple900 on hover to BrushPurple700
						// on focus to BrushPurple600 on press. These override the greyscale state
						// brushes because the :checked block is declared after them.
						Setters = { new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushPurple500")) }
					},
					new Style(x => x.Nesting().Template().OfType<Ellipse>().Name("PART_CheckGlyph"))
					{
						Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushPurple500")) }
					},
					
					// :checked > :pointerover
					new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Ellipse>().Name("PART_OuterHalo"))
					{
						Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushPurple900")) }
					},
					new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Ellipse>().Name("PART_Ring"))
					{
						Setters = { new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushPurple400")) }
					},
					new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Ellipse>().Name("PART_CheckGlyph"))
					{
						Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushPurple400")) }
					},
					
					// :focus-visible
					new Style(x => x.Nesting().Class(":focus-visible").Template().OfType<Ellipse>().Name("PART_OuterHalo"))
					{
						Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushPurple700")) }
					},
					new Style(x => x.Nesting().Class(":focus-visible").Template().OfType<Ellipse>().Name("PART_Ring"))
					{
						Setters = { new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushPurple400")) }
					},
					new Style(x => x.Nesting().Class(":focus-visible").Template().OfType<Ellipse>().Name("PART_CheckGlyph"))
					{
						Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushPurple400")) }
					},
					
					// :pressed
					new Style(x => x.Nesting().Class(":pressed").Template().OfType<Ellipse>().Name("PART_OuterHalo"))
					{
						Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushPurple600")) }
					},
					new Style(x => x.Nesting().Class(":pressed").Template().OfType<Ellipse>().Name("PART_Ring"))
					{
						Setters = { new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushPurple400")) }
					},
					new Style(x => x.Nesting().Class(":pressed").Template().OfType<Ellipse>().Name("PART_CheckGlyph"))
					{
						Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushPurple400")) }
					},

					// :checked > :disabled
					new Style(x => x.Nesting().Class(":disabled"))
					{
						Setters = { new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")) },
						Children =
						{
							new Style(y => y.Nesting().Template().OfType<Ellipse>().Name("PART_OuterHalo"))
							{
								// The disabled setters are repeated here because the :checked
								// block comes after the outer :disabled style. Without this copy,
								// a checked and disabled button would keep the purple ring and
								// glyph. It is also the last entry in the :checked block, so it
								// wins over the checked hover, focus and press brushes.
								Setters = { new Setter(Shape.FillProperty, new Avalonia.Media.Immutable.ImmutableSolidColorBrush(Avalonia.Media.Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF))) }
							},
							new Style(y => y.Nesting().Template().OfType<Ellipse>().Name("PART_Ring"))
							{
								Setters = { new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale700")) }
							},
							new Style(y => y.Nesting().Template().OfType<Ellipse>().Name("PART_CheckGlyph"))
							{
								Setters = { new Setter(Shape.FillProperty, new DynamicResourceExtension("BrushGreyscale700")) }
							}
						}
					}
				}
			}
		}
    };
}
