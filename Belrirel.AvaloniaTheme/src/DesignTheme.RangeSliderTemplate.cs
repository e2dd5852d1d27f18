/*
 * Builds the control template for a horizontal two-thumb range slider in code. The tree is a
 * validation-error wrapper around a grid that holds a RangeTrack, and the track's two
 * repeat-button pieces and two thumbs are attached through track properties rather than added as
 * children. Each named part is registered in the supplied name scope so the templated control can
 * look it up by its PART_ name. Range bounds, direction and overlap flow one way from the control,
 * while the two selected values bind two-way so thumb movement writes back.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaTheme.Primitives;
using RangeBase = RangeSlider.Avalonia.Controls.Primitives.RangeBase;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        private partial class d
        {
            /// <summary>
            /// Each call creates a new set of controls, so every templated slider gets its own
            /// parts; the DataValidationErrors wrapper is returned as the template root.
            /// </summary>
            public static object Build_11(INameScope nameScope)
            {

                // Wrapping in DataValidationErrors lets validation errors on the templated control
                // be shown around the whole slider.
                var root = new DataValidationErrors();

                var container = new Grid();
                root.Content = container;
                container.Name = "SliderContainer";
                nameScope.Register("SliderContainer", container);
                // A minimum height of 28 leaves room for the 16-pixel thumbs. The brush's alpha is
                // zero, so the grid is invisible but still receives pointer input across its whole
                // area, which a null background would not.
                container.SetValue(Layoutable.MinHeightProperty, 28d, BindingPriority.Template);
                container.SetValue(Panel.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);

                var track = new RangeTrack();
                container.Children.Add(track);
                track.Name = "PART_Track";
                nameScope.Register("PART_Track", track);
                // Minimum and maximum are one-way template bindings, so the track reads the range
                // but never changes it.
                track.Bind((AvaloniaProperty)RangeTrack.MinimumProperty, new TemplateBinding(RangeBase.MinimumProperty).ProvideValue());
                track.Bind((AvaloniaProperty)RangeTrack.MaximumProperty, new TemplateBinding(RangeBase.MaximumProperty).ProvideValue());
                // TwoWay is what lets a value the track computes from a drag or repeat click reach
                // the control's LowerSelectedValue; with the default one-way mode, the control
                // would never see user changes.
                track.Bind((AvaloniaProperty)RangeTrack.LowerSelectedValueProperty, new TemplateBinding(RangeBase.LowerSelectedValueProperty) { Mode = BindingMode.TwoWay }.ProvideValue());
                track.Bind((AvaloniaProperty)RangeTrack.UpperSelectedValueProperty, new TemplateBinding(RangeBase.UpperSelectedValueProperty) { Mode = BindingMode.TwoWay }.ProvideValue());
                track.Bind((AvaloniaProperty)RangeTrack.IsDirectionReversedProperty, new TemplateBinding(RangeSlider.IsDirectionReversedProperty).ProvideValue());
                track.Bind((AvaloniaProperty)RangeTrack.IsThumbOverlapProperty, new TemplateBinding(RangeSlider.IsThumbOverlapProperty).ProvideValue());
                // Orientation is fixed to horizontal, which is why only heights are set on the
                // track pieces below.
                track.SetValue(RangeTrack.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);

                var backgroundButton = new RepeatButton();
                // The button is handed to the track through a property, not added to the grid, so
                // RangeTrack owns its placement.
                track.SetValue(RangeTrack.BackgroundButtonProperty, backgroundButton, BindingPriority.Template);
                backgroundButton.Name = "PART_BackgroundButton";
                nameScope.Register("PART_BackgroundButton", backgroundButton);
                backgroundButton.SetValue(Layoutable.HeightProperty, 5d, BindingPriority.Template);
                // Non-focusable, so keyboard focus goes to the slider itself and not to the track
                // pieces.
                backgroundButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                backgroundButton.Bind((AvaloniaProperty)TemplatedControl.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                backgroundButton.Bind(StyledElement.ThemeProperty, backgroundButton.GetResourceObservable("BelrirelSliderTrackPiece"), BindingPriority.Template);

                var foregroundButton = new RepeatButton();
                track.SetValue(RangeTrack.ForegroundButtonProperty, foregroundButton, BindingPriority.Template);
                foregroundButton.Name = "PART_ForegroundButton";
                nameScope.Register("PART_ForegroundButton", foregroundButton);
                foregroundButton.SetValue(Layoutable.HeightProperty, 5d, BindingPriority.Template);
                foregroundButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                // This piece paints the control's Foreground through its own Background property,
                // so the two pieces contrast using the control's two brushes.
                foregroundButton.Bind((AvaloniaProperty)TemplatedControl.BackgroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
                // Both pieces share one theme resource. GetResourceObservable re-applies the theme
                // if that resource changes.
                foregroundButton.Bind(StyledElement.ThemeProperty, foregroundButton.GetResourceObservable("BelrirelSliderTrackPiece"), BindingPriority.Template);

                var lowerThumb = new Thumb();
                track.SetValue(RangeTrack.LowerThumbProperty, lowerThumb, BindingPriority.Template);
                lowerThumb.Name = "PART_LowerThumb";
                nameScope.Register("PART_LowerThumb", lowerThumb);
                // Zero margin, padding and border keep each thumb exactly 16 by 16, so its drawn
                // size matches the size the track lays out.
                lowerThumb.SetValue(Layoutable.WidthProperty, 16d, BindingPriority.Template);
                lowerThumb.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);
                lowerThumb.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                lowerThumb.SetValue(TemplatedControl.PaddingProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                lowerThumb.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                lowerThumb.Bind(TemplatedControl.BackgroundProperty, lowerThumb.GetResourceObservable("BrushPurple500"), BindingPriority.Template);
                lowerThumb.Bind(StyledElement.ThemeProperty, lowerThumb.GetResourceObservable("BelrirelSliderThumb"), BindingPriority.Template);

                var upperThumb = new Thumb();
                // This thumb repeats the lower thumb's settings exactly, so a styling change to
                // one thumb must be copied to the other.
                track.SetValue(RangeTrack.UpperThumbProperty, upperThumb, BindingPriority.Template);
                upperThumb.Name = "PART_UpperThumb";
                nameScope.Register("PART_UpperThumb", upperThumb);
                upperThumb.SetValue(Layoutable.WidthProperty, 16d, BindingPriority.Template);
                upperThumb.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);
                upperThumb.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                upperThumb.SetValue(TemplatedControl.PaddingProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                upperThumb.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                upperThumb.Bind(TemplatedControl.BackgroundProperty, upperThumb.GetResourceObservable("BrushPurple500"), BindingPriority.Template);
                upperThumb.Bind(StyledElement.ThemeProperty, upperThumb.GetResourceObservable("BelrirelSliderThumb"), BindingPriority.Template);

                return root;
            }
        }
    }
}
