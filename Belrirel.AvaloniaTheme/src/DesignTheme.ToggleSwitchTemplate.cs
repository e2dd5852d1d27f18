/*
 * Builds and returns the visual tree for a toggle switch template, using the service provider to
 * resolve resources and the optional name scope. The tree is a two-column Grid: an auto-sized
 * column holds the fixed-size switch graphics (focus ring, track and knob), and a star column
 * holds the main content and the on/off labels. Each element is created, attached to its parent,
 * named and registered, then given property values or template bindings. Each element calls
 * EndInit only after all of its children have called it.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class d
    {
        /// <summary>
        /// Creates fresh elements on every call, so each templated control gets its own tree. Named
        /// parts are looked up through the name scope taken from the same provider.
        /// </summary>
        public static object Build_204(IServiceProvider provider)
        {
            // This cast yields null when the provider has no name scope. Every Register call below
            // uses the null-conditional operator, so the elements keep their Name but go
            // unregistered in that case.
            var nameScope = provider.GetService(typeof(INameScope)) as INameScope;

            var root = new Grid();
            root.BeginInit();
            // Template bindings make the grid follow the templated control's Background,
            // Foreground, content and alignment values while the template is applied.
            root.Bind(Panel.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            // The first column is Auto, so it sizes to the 52 px switch container. The second
            // column is Star, so the text area takes whatever width is left.
            root.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star))
            };

            var switchContainer = new Panel();
            switchContainer.BeginInit();
            root.Children.Add(switchContainer);
            switchContainer.Name = "SwitchContainer";
            nameScope?.Register("SwitchContainer", switchContainer);
            // These literals use Style priority rather than local-value priority. Sources with
            // higher priority, such as local values or animations, can still replace them.
            switchContainer.SetValue(Grid.ColumnProperty, 0, BindingPriority.Style);
            switchContainer.SetValue(Layoutable.WidthProperty, 52d, BindingPriority.Style);
            switchContainer.SetValue(Layoutable.HeightProperty, 30d, BindingPriority.Style);
            switchContainer.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Style);
            // The color has alpha 0, so the panel is transparent but still non-null. A non-null
            // background lets the whole 52x30 area take pointer input, not only the drawn track.
            switchContainer.SetValue(Panel.BackgroundProperty, new ImmutableSolidColorBrush(new Color(0, 255, 255, 255)), BindingPriority.Style);

            // This border fills the 52x30 container and is transparent by default. Its visible
            // color is left to styles, such as a focus state.
            var focusRing = new Border();
            focusRing.BeginInit();
            switchContainer.Children.Add(focusRing);
            focusRing.Name = "FocusRing";
            nameScope?.Register("FocusRing", focusRing);
            focusRing.SetValue(Border.BorderBrushProperty, new ImmutableSolidColorBrush(new Color(0, 255, 255, 255)), BindingPriority.Style);
            // The track is centered, so there are (52-44)/2 = 4 px free on each side and (30-22)/2
            // = 4 px above and below. A 4 px ring thickness therefore draws exactly in that gap.
            focusRing.SetValue(Border.BorderThicknessProperty, new Thickness(4, 4, 4, 4), BindingPriority.Style);
            // Static resources are resolved once, here through the provider. A later change to the
            // resource does not reach this element.
            focusRing.SetValue(Border.CornerRadiusProperty, new StaticResourceExtension("ToggleSwitchMediumRingRadius").ProvideValue(provider), BindingPriority.Style);
            focusRing.EndInit();

            var trackBorder = new Border();
            trackBorder.BeginInit();
            switchContainer.Children.Add(trackBorder);
            trackBorder.Name = "TrackBorder";
            nameScope?.Register("TrackBorder", trackBorder);
            // The track is 22 px tall and the knob area is 18 px tall. That leaves 4 px of height
            // for the padding resource and centering.
            trackBorder.SetValue(Layoutable.WidthProperty, 44d, BindingPriority.Style);
            trackBorder.SetValue(Layoutable.HeightProperty, 22d, BindingPriority.Style);
            trackBorder.SetValue(Decorator.PaddingProperty, new StaticResourceExtension("ToggleSwitchMediumPadding").ProvideValue(provider), BindingPriority.Style);
            trackBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Style);
            trackBorder.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Style);
            // This background is a dynamic resource, so the track repaints whenever the brush
            // resource is replaced, for example after a theme change.
            trackBorder.Bind(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale500").ProvideValue(provider));
            trackBorder.SetValue(Border.CornerRadiusProperty, new StaticResourceExtension("ToggleSwitchMediumRadius").ProvideValue(provider), BindingPriority.Style);
            // 1,500,000 ticks at 10,000 ticks per millisecond is 150 ms. Any change to the track's
            // Background, whether from a style or a resource, fades over that time instead of
            // switching instantly.
            trackBorder.SetValue(Animatable.TransitionsProperty, new Transitions
            {
                new BrushTransition { Property = Border.BackgroundProperty, Duration = TimeSpan.FromTicks(1500000) }
            }, BindingPriority.Style);

            // The Canvas is 22 px wide and left-aligned inside the track. Its child is 18 px wide
            // and sits at the canvas origin unless Canvas.Left or Canvas.Top is set on it. This
            // leaves the knob's horizontal position open to outside changes.
            var switchKnob = new Canvas();
            switchKnob.BeginInit();
            trackBorder.Child = switchKnob;
            switchKnob.Name = "PART_SwitchKnob";
            nameScope?.Register("PART_SwitchKnob", switchKnob);
            switchKnob.SetValue(Layoutable.WidthProperty, 22d, BindingPriority.Style);
            switchKnob.SetValue(Layoutable.HeightProperty, 18d, BindingPriority.Style);
            switchKnob.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Style);
            switchKnob.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Style);

            // This 18x18 panel wraps the visible knob. Moving or transforming this one panel
            // carries the knob with it.
            var movingKnobs = new Panel();
            movingKnobs.BeginInit();
            switchKnob.Children.Add(movingKnobs);
            movingKnobs.Name = "PART_MovingKnobs";
            nameScope?.Register("PART_MovingKnobs", movingKnobs);
            movingKnobs.SetValue(Layoutable.WidthProperty, 18d, BindingPriority.Style);
            movingKnobs.SetValue(Layoutable.HeightProperty, 18d, BindingPriority.Style);

            // Using the same corner-radius resource as the track keeps the knob's shape matched to
            // the track's rounding.
            var knobIndicator = new Border();
            knobIndicator.BeginInit();
            movingKnobs.Children.Add(knobIndicator);
            knobIndicator.Name = "SwitchKnobIndicator";
            nameScope?.Register("SwitchKnobIndicator", knobIndicator);
            knobIndicator.SetValue(Layoutable.WidthProperty, 18d, BindingPriority.Style);
            knobIndicator.SetValue(Layoutable.HeightProperty, 18d, BindingPriority.Style);
            knobIndicator.Bind(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale050").ProvideValue(provider));
            knobIndicator.SetValue(Border.CornerRadiusProperty, new StaticResourceExtension("ToggleSwitchMediumRadius").ProvideValue(provider), BindingPriority.Style);
            // Inner elements finish initialization first, in reverse order of their BeginInit
            // calls: knob, moving panel, canvas, track, container.
            knobIndicator.EndInit();
            movingKnobs.EndInit();
            switchKnob.EndInit();
            trackBorder.EndInit();
            switchContainer.EndInit();

            // This horizontal stack in column 1 takes the templated control's content alignments
            // as its own. The text group can then be placed within the star column.
            var contentPanel = new StackPanel();
            contentPanel.BeginInit();
            root.Children.Add(contentPanel);
            contentPanel.SetValue(Grid.ColumnProperty, 1, BindingPriority.Style);
            contentPanel.Bind(Layoutable.HorizontalAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
            contentPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Style);
            contentPanel.Bind(Layoutable.VerticalAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty).ProvideValue());

            // This presenter shows the control's main Content and ContentTemplate, with a 12 px
            // gap after the switch.
            var contentPresenter = new ContentPresenter();
            contentPresenter.BeginInit();
            contentPanel.Children.Add(contentPresenter);
            contentPresenter.Name = "PART_ContentPresenter";
            nameScope?.Register("PART_ContentPresenter", contentPresenter);
            contentPresenter.SetValue(Layoutable.MarginProperty, new Thickness(12, 0, 0, 0), BindingPriority.Style);
            contentPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Style);
            contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
            contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
            // The presenter is hidden when Content is null. A hidden element takes no layout
            // space, so its 12 px margin disappears too and no blank gap is left.
            contentPresenter.Bind(Visual.IsVisibleProperty, new TemplateBinding(ContentControl.ContentProperty)
            {
                Converter = ObjectConverters.IsNotNull
            }.ProvideValue());
            // Foreground is passed through as TextElement.Foreground, which inherits down the
            // tree. Text produced by a content template picks up the control's foreground.
            contentPresenter.Bind(TextElement.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
            contentPresenter.EndInit();

            // Both label presenters go into one Panel. They overlap in the same cell rather than
            // stacking side by side. Which one is visible is not decided here.
            var onOffPanel = new Panel();
            onOffPanel.BeginInit();
            contentPanel.Children.Add(onOffPanel);
            onOffPanel.SetValue(Layoutable.MarginProperty, new Thickness(12, 0, 0, 0), BindingPriority.Style);
            onOffPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Style);
            // The label area is shown when OnContent or OffContent, or both, is present. If both
            // are absent, the panel and its 12 px margin are hidden.
            onOffPanel.Bind(Visual.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.Or,
                Bindings =
                {
                    new CompiledBindingExtension
                    {
                        // Each compiled binding reads one property from the templated parent and
                        // turns it into a bool with IsPresent. BoolConverters.Or then combines the
                        // two bools.
                        Converter = ContentConverters.IsPresent,
                        Path = new CompiledBindingPathBuilder()
                            .TemplatedParent()
                            .Property(ToggleSwitch.OnContentProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                            .Build()
                    }.ProvideValue(provider),
                    new CompiledBindingExtension
                    {
                        Converter = ContentConverters.IsPresent,
                        Path = new CompiledBindingPathBuilder()
                            .TemplatedParent()
                            .Property(ToggleSwitch.OffContentProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                            .Build()
                    }.ProvideValue(provider)
                }
            });

            // This presenter shows OnContent through OnContentTemplate. It carries the same
            // foreground pass-through as the main presenter, so all text shares one color.
            var onContentPresenter = new ContentPresenter();
            onContentPresenter.BeginInit();
            onOffPanel.Children.Add(onContentPresenter);
            onContentPresenter.Name = "PART_OnContentPresenter";
            nameScope?.Register("PART_OnContentPresenter", onContentPresenter);
            onContentPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Style);
            onContentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ToggleSwitch.OnContentProperty).ProvideValue());
            onContentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ToggleSwitch.OnContentTemplateProperty).ProvideValue());
            onContentPresenter.Bind(TextElement.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
            onContentPresenter.EndInit();

            // This mirrors the on presenter for OffContent and OffContentTemplate, and sits in the
            // same cell.
            var offContentPresenter = new ContentPresenter();
            offContentPresenter.BeginInit();
            onOffPanel.Children.Add(offContentPresenter);
            offContentPresenter.Name = "PART_OffContentPresenter";
            nameScope?.Register("PART_OffContentPresenter", offContentPresenter);
            offContentPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Style);
            offContentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ToggleSwitch.OffContentProperty).ProvideValue());
            offContentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ToggleSwitch.OffContentTemplateProperty).ProvideValue());
            offContentPresenter.Bind(TextElement.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
            offContentPresenter.EndInit();
            onOffPanel.EndInit();
            contentPanel.EndInit();
            // The root ends initialization last, after every descendant has done so. The grid then
            // lays out a fully built tree.
            root.EndInit();
            // The caller gets the Grid as an object. The named parts stay reachable through the
            // name scope registered above.
            return root;
        }
    }
}
