/*
 * Builds an Avalonia control theme that turns a ToggleButton into a full-width accordion header.
 * The header has a chevron docked on the right and the button content in the remaining space.
 * BuildAccordionToggleTheme sets the base look and points the Template setter at
 * BuildAccordionToggleTemplate. It then adds nested styles that reach into the generated template
 * by the part names PART_Chevron and PART_ContentPresenter. These styles rotate the chevron
 * between 0 and 180 degrees as the checked state changes, and recolor it on hover, press and
 * disable, so the part names and the template's RotateTransform must stay in step with the styles.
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
using Path = Avalonia.Controls.Shapes.Path;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private static ControlTheme BuildAccordionToggleTheme()
    {
        var theme = new ControlTheme(typeof(ToggleButton));

        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
        theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0)));
        // A dynamic resource is looked up when applied and again when the resource changes, so the
        // greyscale brush follows theme or resource-dictionary swaps.
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")));
        theme.Setters.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
        theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 16d));
        theme.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold));
        theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
        theme.Setters.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
        theme.Setters.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
        theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0, 0, 0, 0)));
        theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
        // The factory runs once per templated ToggleButton, so each button gets its own chevron
        // and presenter instances.
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ToggleButton>(BuildAccordionToggleTemplate)));

        var checkedChevron = new Style
        {
            Selector = Selectors.Nesting(null).Class(":checked").Template().OfType(typeof(Path)).Name("PART_Chevron")
        };
        // FillMode.Both keeps the angle at 180 after the 150 ms run ends, so an expanded header
        // stays flipped rather than snapping back.
        checkedChevron.Animations.Add(new Animation
        {
            FillMode = FillMode.Both,
            Duration = TimeSpan.FromMilliseconds(150),
            Children =
            {
                new KeyFrame { Cue = new Cue(0d), Setters = { new Setter(RotateTransform.AngleProperty, 0d) } },
                new KeyFrame { Cue = new Cue(1d), Setters = { new Setter(RotateTransform.AngleProperty, 180d) } }
            }
        });
        theme.Children.Add(checkedChevron);

        // This style matches every unchecked toggle, including one that has just loaded, so its
        // 180-to-0 animation also runs then and ends at 0.
        var uncheckedChevron = new Style
        {
            Selector = Selectors.Nesting(null).Not(Selectors.Class(null, ":checked")).Template().OfType(typeof(Path)).Name("PART_Chevron")
        };
        uncheckedChevron.Animations.Add(new Animation
        {
            FillMode = FillMode.Both,
            Duration = TimeSpan.FromMilliseconds(150),
            Children =
            {
                new KeyFrame { Cue = new Cue(0d), Setters = { new Setter(RotateTransform.AngleProperty, 180d) } },
                new KeyFrame { Cue = new Cue(1d), Setters = { new Setter(RotateTransform.AngleProperty, 0d) } }
            }
        });
        theme.Children.Add(uncheckedChevron);

        var pointerOverChevron = new Style
        {
            Selector = Selectors.Nesting(null).Class(":pointerover").Template().OfType(typeof(Path)).Name("PART_Chevron")
        };
        // Among styles added to this theme, the later one wins when several match and set Stroke,
        // so pressed beats pointerover and disabled beats both.
        pointerOverChevron.Setters.Add(new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale200")));
        theme.Children.Add(pointerOverChevron);

        var pressed = new Style
        {
            Selector = Selectors.Nesting(null).Class(":pressed")
        };
        // Clears the RenderTransform of the button itself while pressed; the chevron keeps its own
        // transform, because that transform lives on the Path.
        pressed.Setters.Add(new Setter(Visual.RenderTransformProperty, null));
        theme.Children.Add(pressed);

        var pressedChevron = new Style
        {
            Selector = Selectors.Nesting(null).Class(":pressed").Template().OfType(typeof(Path)).Name("PART_Chevron")
        };
        pressedChevron.Setters.Add(new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale400")));
        theme.Children.Add(pressedChevron);

        var disabledContent = new Style
        {
            Selector = Selectors.Nesting(null).Class(":disabled").Template().OfType(typeof(ContentPresenter)).Name("PART_ContentPresenter")
        };
        disabledContent.Setters.Add(new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale600")));
        theme.Children.Add(disabledContent);

        var disabledChevron = new Style
        {
            Selector = Selectors.Nesting(null).Class(":disabled").Template().OfType(typeof(Path)).Name("PART_Chevron")
        };
        disabledChevron.Setters.Add(new Setter(Shape.StrokeProperty, new DynamicResourceExtension("BrushGreyscale600")));
        theme.Children.Add(disabledChevron);

        return theme;
    }

    private static Control BuildAccordionToggleTemplate(ToggleButton owner, INameScope scope)
    {
        var dockPanel = new DockPanel();
        // A transparent brush, unlike a null background, is hit-tested, so clicks anywhere in the
        // row reach the toggle, not only clicks on the text or chevron.
        dockPanel.SetValue(Panel.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);

        var chevron = new Path { Name = "PART_Chevron" };
        // The chevron is added before the presenter so it takes the right edge; the DockPanel then
        // gives the last child, the presenter, all the remaining space.
        dockPanel.Children.Add(chevron);
        // Registering the name lets the theme's Name selectors, which cross the template boundary,
        // find this part.
        scope.Register("PART_Chevron", chevron);
        chevron.SetValue(Layoutable.WidthProperty, 15d, BindingPriority.Template);
        chevron.SetValue(Layoutable.HeightProperty, 8d, BindingPriority.Template);
        chevron.SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 16, 0), BindingPriority.Template);
        chevron.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        // If the resource is missing, or is not a Geometry and so yields null, the path has no
        // data and draws nothing.
        if (owner.TryFindResource("AccordionChevronDown", out var chevronData))
        {
            chevron.SetValue(Path.DataProperty, chevronData as Geometry, BindingPriority.Template);
        }
        chevron.SetValue(DockPanel.DockProperty, Dock.Right, BindingPriority.Template);
        // A relative origin of (0.5, 0.5) rotates the chevron about its centre, so the 180-degree
        // flip stays in place.
        chevron.SetValue(Visual.RenderTransformOriginProperty, new RelativePoint(0.5, 0.5, RelativeUnit.Relative), BindingPriority.Template);
        chevron.SetValue(Shape.StretchProperty, Stretch.Uniform, BindingPriority.Template);
        // Template priority is below style priority, so the hover, press and disabled Stroke
        // setters override this default while they match.
        chevron.Bind(Shape.StrokeProperty, chevron.GetResourceObservable("BrushGreyscale050"), BindingPriority.Template);
        chevron.SetValue(Shape.StrokeThicknessProperty, 1.5, BindingPriority.Template);
        // The angle animations act on this RotateTransform.
        chevron.SetValue(Visual.RenderTransformProperty, new RotateTransform(), BindingPriority.Template);

        var contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        dockPanel.Children.Add(contentPresenter);
        scope.Register("PART_ContentPresenter", contentPresenter);
        // The button's Padding becomes the presenter's margin, so padding insets only the content,
        // not the chevron.
        contentPresenter[!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
        contentPresenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
        contentPresenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
        contentPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
        contentPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
        // Template-bound Foreground sits at template priority, which lets the disabled style
        // recolor the presenter's text without touching the button's own Foreground.
        contentPresenter[!ContentPresenter.ForegroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);

        return dockPanel;
    }
}
