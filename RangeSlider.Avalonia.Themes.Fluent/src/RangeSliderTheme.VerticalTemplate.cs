/*
 * Builds, in code, the control template for a vertical range slider and returns its root. A
 * validation wrapper holds a border and a padded container grid. Inside, a three-column grid puts
 * an optional tick bar on each side of a vertical range track. The track owns two non-focusable
 * repeat buttons and two thumbs. Each named part is registered in the supplied name scope so the
 * slider and name-based bindings can find it. Look and sizes come from live resource bindings and
 * control themes looked up by key, and the track's values are two-way bound to the slider.
 */
using System;
using Avalonia;
using Avalonia.Media;
using Avalonia.Controls.Primitives;
using Avalonia.Controls;
using Avalonia.Styling;
using Avalonia.Layout;
using Avalonia.Data;
using RangeSlider.Avalonia.Controls;
using RangeSlider.Avalonia.Controls.Primitives;
using Avalonia.Input;
using System.Linq;
using AvaloniaStyle = Avalonia.Styling.Style;

namespace RangeSlider.Avalonia.Themes.Fluent;

public partial class RangeSliderTheme : Styles
{
#pragma warning disable CS0169 // The field 'RangeSliderTheme.tooltipStyle' is never used
    private Style tooltipStyle = default!;
#pragma warning restore CS0169 // The field 'RangeSliderTheme.tooltipStyle' is never used
#pragma warning disable CS0169 // The field 'RangeSliderTheme.commonThumbStyle' is never used
    private Style commonThumbStyle = default!;
#pragma warning restore CS0169 // The field 'RangeSliderTheme.commonThumbStyle' is never used

    /// <summary>
    /// Builds the tree from the outside in, each element attached to its parent before the next is
    /// made. Values set with BindingPriority.Template act as template defaults, so a local value
    /// set on the same property still wins over them.
    /// </summary>
    private Control BuildVerticalTemplate(INameScope nameScope)
    {
        var root = new DataValidationErrors();

        var border = new Border();
        root.Content = border;
        // Border brush, thickness and corner radius follow the templated slider, so setting them
        // on the slider changes this border.
        border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
        border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
        border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

        var sliderContainer = new Grid();
        border.Child = sliderContainer;
        Register(nameScope, sliderContainer, "SliderContainer");
        // The slider's Padding becomes this grid's margin, which insets the whole track area.
        sliderContainer.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
        BindResource(sliderContainer, Panel.BackgroundProperty, sliderContainer, "SliderContainerBackground");
        sliderContainer[!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);

        // Every TickBar under this container gets its ReservedSpace from the nearest RangeSlider
        // ancestor's TemplateSettings.ThumbBoundsRect. The ticks can then leave room that matches
        // the thumb bounds the slider reports, rather than running to the very edges.
        var tickBarStyle = new Style(x => x.OfType<TickBar>());
        tickBarStyle.Setters.Add(new Setter(TickBar.ReservedSpaceProperty, new Binding("TemplateSettings.ThumbBoundsRect")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(Controls.RangeSlider)
            }
        }));
        sliderContainer.Styles.Add(tickBarStyle);

        var verticalTemplate = new Grid();
        sliderContainer.Children.Add(verticalTemplate);
        Register(nameScope, verticalTemplate, "VerticalTemplate");
        BindResource(verticalTemplate, Layoutable.MinWidthProperty, verticalTemplate, "SliderVerticalWidth");
        // The track and both tick bars span all three rows, so the rows only split height for any
        // other children added later.
        verticalTemplate.RowDefinitions = new RowDefinitions("*,Auto,Auto");

        // Columns are: a margin taken from a resource, the track (Auto, sized to its content),
        // then another margin taken from a resource. The tick bars sit in the two margin columns,
        // one on each side of the track.
        var preContentColumn = new ColumnDefinition();
        BindResource(preContentColumn, ColumnDefinition.WidthProperty, verticalTemplate, "SliderPreContentMargin");
        verticalTemplate.ColumnDefinitions.Add(preContentColumn);

        var trackColumn = new ColumnDefinition();
        trackColumn.SetValue(ColumnDefinition.WidthProperty, GridLength.Auto, BindingPriority.Template);
        verticalTemplate.ColumnDefinitions.Add(trackColumn);

        var postContentColumn = new ColumnDefinition();
        BindResource(postContentColumn, ColumnDefinition.WidthProperty, verticalTemplate, "SliderPostContentMargin");
        verticalTemplate.ColumnDefinitions.Add(postContentColumn);

        // The left tick bar passes no column and so stays in column 0; the right one goes in
        // column 2. Each gets a 4-pixel gap on the side facing the track.
        verticalTemplate.Children.Add(CreateTickBar(nameScope, "LeftTickBar", null, new Thickness(0, 0, 4, 0), HorizontalAlignment.Right, TickBarPlacement.Left));
        verticalTemplate.Children.Add(CreateTickBar(nameScope, "RightTickBar", 2, new Thickness(4, 0, 0, 0), HorizontalAlignment.Left, TickBarPlacement.Right));

        var track = new RangeTrack();
        verticalTemplate.Children.Add(track);
        Register(nameScope, track, "PART_Track");
        track.SetValue(Grid.RowSpanProperty, 3, BindingPriority.Template);
        track.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
        track.SetValue(Grid.ColumnSpanProperty, 1, BindingPriority.Template);
        // Minimum and Maximum flow one way from the slider. The two selected values are TwoWay, so
        // moving a thumb on the track writes the new value back to the slider.
        track[!RangeTrack.MinimumProperty] = new TemplateBinding(Controls.Primitives.RangeBase.MinimumProperty);
        track[!RangeTrack.MaximumProperty] = new TemplateBinding(Controls.Primitives.RangeBase.MaximumProperty);
        track[!RangeTrack.LowerSelectedValueProperty] = new TemplateBinding(Controls.Primitives.RangeBase.LowerSelectedValueProperty) { Mode = BindingMode.TwoWay };
        track[!RangeTrack.UpperSelectedValueProperty] = new TemplateBinding(Controls.Primitives.RangeBase.UpperSelectedValueProperty) { Mode = BindingMode.TwoWay };
        track[!RangeTrack.IsDirectionReversedProperty] = new TemplateBinding(Controls.RangeSlider.IsDirectionReversedProperty);
        // Orientation is fixed to Vertical here rather than bound, because this template only lays
        // out the vertical case.
        track.SetValue(RangeTrack.OrientationProperty, Orientation.Vertical, BindingPriority.Template);
        track[!RangeTrack.IsThumbOverlapProperty] = new TemplateBinding(Controls.RangeSlider.IsThumbOverlapProperty);

        // The background button is painted with the slider's Background. It is not focusable, so
        // Tab moves past it.
        var backgroundButton = new RepeatButton();
        track.SetValue(RangeTrack.BackgroundButtonProperty, backgroundButton, BindingPriority.Template);
        Register(nameScope, backgroundButton, "PART_BackgroundButton");
        backgroundButton.SetValue(StyledElement.ThemeProperty, FindControlTheme("FluentRangeSliderVerticalRepeatButton"), BindingPriority.Template);
        backgroundButton[!TemplatedControl.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
        backgroundButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);

        var foregroundButton = new RepeatButton();
        track.SetValue(RangeTrack.ForegroundButtonProperty, foregroundButton, BindingPriority.Template);
        Register(nameScope, foregroundButton, "PART_ForegroundButton");
        // The foreground button is painted with the slider's Foreground rather than its
        // Background, which sets it apart from the background button.
        foregroundButton[!TemplatedControl.BackgroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
        foregroundButton.SetValue(StyledElement.ThemeProperty, FindControlTheme("FluentRangeSliderVerticalRepeatButton"), BindingPriority.Template);
        foregroundButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);

        // The thumbs are made after the track's other parts and handed to the track through its
        // thumb properties. The string paths point at the registered "PART_Track" element, so the
        // value text binds to the track, not to the slider.
        var lowerThumb = CreateThumb(nameScope, "PART_LowerThumb", Controls.Primitives.RangeBase.LowerSelectedValueProperty, "#PART_Track.LowerSelectedValue", "LowerThumbStyle");
        track.SetValue(RangeTrack.LowerThumbProperty, lowerThumb, BindingPriority.Template);

        var upperThumb = CreateThumb(nameScope, "PART_UpperThumb", Controls.Primitives.RangeBase.UpperSelectedValueProperty, "#PART_Track.UpperSelectedValue", "UpperThumbStyle");
        track.SetValue(RangeTrack.UpperThumbProperty, upperThumb, BindingPriority.Template);

        return root;
    }

    /// <summary>
    /// Makes one tick bar that starts hidden (IsVisible false at Template priority), so ticks only
    /// show if something else sets IsVisible to true. Ticks, frequency, orientation and range all
    /// mirror the slider. A null column leaves Grid.Column unset, which places the bar in column 0.
    /// </summary>
    private static TickBar CreateTickBar(INameScope nameScope, string name, int? column, Thickness margin, HorizontalAlignment horizontalAlignment, TickBarPlacement placement)
    {
        var tickBar = new TickBar();
        Register(nameScope, tickBar, name);
        tickBar.SetValue(Grid.RowSpanProperty, 3, BindingPriority.Template);
        if (column.HasValue)
        {
            tickBar.SetValue(Grid.ColumnProperty, column.Value, BindingPriority.Template);
        }
        tickBar[!TickBar.TicksProperty] = new TemplateBinding(Controls.RangeSlider.TicksProperty);
        tickBar[!TickBar.TickFrequencyProperty] = new TemplateBinding(Controls.RangeSlider.TickFrequencyProperty);
        tickBar[!TickBar.OrientationProperty] = new TemplateBinding(Controls.RangeSlider.OrientationProperty);
        tickBar[!TickBar.MinimumProperty] = new TemplateBinding(Controls.Primitives.RangeBase.MinimumProperty);
        tickBar[!TickBar.MaximumProperty] = new TemplateBinding(Controls.Primitives.RangeBase.MaximumProperty);
        // Width is bound to the resource keyed "SliderOutsideTickBarThemeHeight".
        BindResource(tickBar, Layoutable.WidthProperty, tickBar, "SliderOutsideTickBarThemeHeight");
        tickBar.SetValue(Layoutable.MarginProperty, margin, BindingPriority.Template);
        tickBar.SetValue(Layoutable.HorizontalAlignmentProperty, horizontalAlignment, BindingPriority.Template);
        tickBar.SetValue(TickBar.PlacementProperty, placement, BindingPriority.Template);
        tickBar.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
        BindResource(tickBar, TickBar.FillProperty, tickBar, "SliderTickBarFill");
        return tickBar;
    }

    /// <summary>
    /// Makes a thumb named name with no margin, padding or border. Its tooltip shows the raw
    /// selected value. Its attached flyout shows the same value, rounded, read from
    /// selectedValuePath. styleClass is added as a class so styles can target the lower and upper
    /// thumbs apart.
    /// </summary>
    private Thumb CreateThumb(INameScope nameScope, string name, AvaloniaProperty selectedValueProperty, string selectedValuePath, string styleClass)
    {
        var thumb = new Thumb();
        Register(nameScope, thumb, name);
        // Size comes from the resource keys as named, the same keys in this vertical layout.
        BindResource(thumb, Layoutable.WidthProperty, thumb, "SliderHorizontalThumbWidth");
        BindResource(thumb, Layoutable.HeightProperty, thumb, "SliderHorizontalThumbHeight");
        thumb.SetValue(Layoutable.MarginProperty, new Thickness(0), BindingPriority.Template);
        thumb.SetValue(TemplatedControl.PaddingProperty, new Thickness(0), BindingPriority.Template);
        BindResource(thumb, TemplatedControl.BackgroundProperty, thumb, "SliderThumbBackground");
        thumb.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0), BindingPriority.Template);
        thumb.SetValue(StyledElement.ThemeProperty, FindControlTheme("FluentRangeSliderThumbTheme"), BindingPriority.Template);
        thumb[!ToolTip.TipProperty] = new TemplateBinding(selectedValueProperty);
        thumb.Classes.Add(styleClass);

        var flyout = new Flyout();
        flyout.FlyoutPresenterClasses.Add("ThumbFlyout");
        flyout.SetValue(PopupFlyoutBase.PlacementProperty, PlacementMode.Top, BindingPriority.Template);
        // With this show mode the flyout closes again once the pointer moves away from it.
        flyout.SetValue(PopupFlyoutBase.ShowModeProperty, FlyoutShowMode.TransientWithDismissOnPointerMoveAway, BindingPriority.Template);

        var valueText = new TextBlock();
        flyout.Content = valueText;
        // A path starting with "#" names an element, and it is resolved in the given name scope.
        // The scope is held by a WeakReference, so this binding does not keep the template's scope
        // alive. The format "{0:0}" rounds to a whole number, so 42.6 shows as "43".
        valueText.Bind(TextBlock.TextProperty, new Binding(selectedValuePath)
        {
            StringFormat = "{0:0}",
            NameScope = new WeakReference<INameScope>(nameScope)
        });
        valueText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
        valueText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

        thumb.SetValue(FlyoutBase.AttachedFlyoutProperty, flyout, BindingPriority.Template);
        return thumb;
    }

    /// <summary>
    /// Looks for the key in this Styles object's resources first, then in the current
    /// application's. It returns null if neither has the key or if the value found is not a
    /// ControlTheme, because the "as" cast yields null.
    /// </summary>
    private ControlTheme? FindControlTheme(string key)
    {
        if (TryGetResource(key, null, out var value))
        {
            return value as ControlTheme;
        }

        if (Application.Current != null && Application.Current.TryGetResource(key, null, out value))
        {
            return value as ControlTheme;
        }

        return null;
    }

    /// <summary>
    /// Sets Name as well as registering, so the element carries the same name that lookups in the
    /// scope use. Registering a name the scope already holds is left to INameScope.Register.
    /// </summary>
    private static void Register(INameScope nameScope, StyledElement element, string name)
    {
        element.Name = name;
        nameScope.Register(name, element);
    }

    /// <summary>
    /// GetResourceObservable produces the resource's current value and then any later changes, so
    /// the property follows theme or resource updates. Note that host, not target, resolves the
    /// key: ColumnDefinitions use their grid as host.
    /// </summary>
    private static void BindResource(AvaloniaObject target, AvaloniaProperty property, IResourceHost host, string key)
    {
        target.Bind(property, host.GetResourceObservable(key));
    }
}
