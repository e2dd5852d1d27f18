/*
 * Builds in code a control theme for a toggle button used as an accordion header. The button is
 * transparent, borderless and stretched, and its template docks a chevron path on the right with a
 * content presenter filling the rest. Nested styles reach into the template by part name: they
 * rotate the chevron with a short animation when the checked state changes and recolour it on
 * hover, press and disable. The template method registers both parts in the name scope so those
 * selectors can find them.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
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

namespace Belrirel.AvaloniaTheme
{
	public partial class DesignTheme : Styles
	{
		/// <summary>
		/// The background brush has zero alpha, so the stretched header stays transparent, and
		/// unlike a null background it still takes pointer input across its whole width.
		/// </summary>
		private static ControlTheme BuildAccordionToggleTheme()
		{
			return new ControlTheme(typeof(ToggleButton))
			{
				Setters =
				{
					new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)),
					new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)),
					new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")),
					new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat),
					new Setter(TemplatedControl.FontSizeProperty, 16d),
					new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold),
					new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
					new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch),
					new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center),
					new Setter(TemplatedControl.PaddingProperty, new Thickness(0d, 0d, 0d, 0d)),
					new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
					new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ToggleButton>(BuildAccordionToggleTemplate))
				},
				Children =
				{
					new Style(x => x.Nesting().Class(":checked").Template().OfType<Path>().Name("PART_Chevron"))
					{
						// Exactly one of this style and the next matches at a time, so toggling
						// swaps between the 0→180 and 180→0 rotations.
						Animations =
						{
							BuildChevronAnimation(0d, 180d)
						}
					},
					new Style(x => x.Nesting().Not(y => y.Class(":checked")).Template().OfType<Path>().Name("PART_Chevron"))
					{
						Animations =
						{
							BuildChevronAnimation(180d, 0d)
						}
					},
					new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Path>().Name("PART_Chevron"))
					{
						Setters =
						{
							new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale200"))
						}
					},
					new Style(x => x.Nesting().Class(":pressed"))
					{
						Setters =
						{
							new Setter(Visual.RenderTransformProperty, null)
						}
					},
					new Style(x => x.Nesting().Class(":pressed").Template().OfType<Path>().Name("PART_Chevron"))
					{
						Setters =
						{
							new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale400"))
						}
					},
					new Style(x => x.Nesting().Class(":disabled").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
					{
						Setters =
						{
							new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600"))
						}
					},
					new Style(x => x.Nesting().Class(":disabled").Template().OfType<Path>().Name("PART_Chevron"))
					{
						Setters =
						{
							new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale600"))
						}
					}
				}
			};
		}

		/// <summary>
		/// Plays over 150 ms, and FillMode.Both holds the start angle before the animation runs and
		/// the end angle after it finishes, so the chevron stays turned.
		/// </summary>
		private static Animation BuildChevronAnimation(double fromAngle, double toAngle)
		{
			return new Animation
			{
				FillMode = FillMode.Both,
				Duration = TimeSpan.FromMilliseconds(150),
				Children =
				{
					new KeyFrame
					{
						// The angle acts on the RotateTransform that the template puts in the
						// chevron's RenderTransform.
						Cue = new Cue(0d),
						Setters = { new Setter(RotateTransform.AngleProperty, fromAngle) }
					},
					new KeyFrame
					{
						Cue = new Cue(1d),
						Setters = { new Setter(RotateTransform.AngleProperty, toAngle) }
					}
				}
			};
		}

		private static Control BuildAccordionToggleTemplate(ToggleButton toggle, INameScope scope)
		{
			var panel = new DockPanel();
			// The transparent fill lets clicks on the gap between the text and the chevron reach
			// the button.
			panel.SetValue(Panel.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);

			var chevron = new Path { Name = "PART_Chevron" };
			// Registering under the same name the styles select on lets the chevron styles and
			// animations find this part.
			scope.Register("PART_Chevron", chevron);
			chevron.SetValue(Layoutable.WidthProperty, 15d, BindingPriority.Template);
			chevron.SetValue(Layoutable.HeightProperty, 8d, BindingPriority.Template);
			chevron.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 16d, 0d), BindingPriority.Template);
			chevron.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
			// If the resource is missing or is not a Geometry, the cast gives null and the chevron
			// draws nothing.
			chevron.SetValue(Path.DataProperty, toggle.FindResource("AccordionChevronDown") as Geometry, BindingPriority.Template);
			// The chevron is added before the presenter because a DockPanel gives its last child
			// the space that is left.
			chevron.SetValue(DockPanel.DockProperty, Dock.Right, BindingPriority.Template);
			// A relative origin of (0.5, 0.5) makes the chevron turn about its own centre.
			chevron.SetValue(Visual.RenderTransformOriginProperty, new RelativePoint(0.5, 0.5, RelativeUnit.Relative), BindingPriority.Template);
			chevron.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
			// A resource observable updates the stroke when the brush resource changes. The hover,
			// press and disable styles use pseudo-class selectors, so their values can still
			// override this Template-priority binding.
			chevron.Bind(Shape.StrokeProperty, chevron.GetResourceObservable("BrushGreyscale050"), BindingPriority.Template);
			chevron.SetValue(Shape.StrokeThicknessProperty, 1.5, BindingPriority.Template);
			chevron.SetValue(Visual.RenderTransformProperty, new RotateTransform(), BindingPriority.Template);
			panel.Children.Add(chevron);

			var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
			scope.Register("PART_ContentPresenter", presenter);
			// The button's Padding becomes the presenter's margin. The theme sets it to zero, so
			// the content sits flush unless a caller overrides it.
			presenter.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
			presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
			presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
			presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
			presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
			// The presenter takes the button's Foreground here, and the disabled style sets its
			// own foreground directly on the presenter.
			presenter.Bind(ContentPresenter.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));
			// The presenter is the last child, so it fills everything to the left of the chevron.
			panel.Children.Add(presenter);

			return panel;
		}
	}
}
