/*
 * Builds a slider's visual tree in code and resolves its theme and brush resources. Build_210
 * creates a DataValidationErrors root that holds a Grid, which holds a Track. The Track is bound
 * to the templated slider and owns two RepeatButton pieces and a Thumb, and each named part is
 * registered in one NameScope. Build_211 makes a SolidColorBrush from a static color resource.
 * SetTheme is the shared helper that applies a ControlTheme resource to the track pieces and the
 * thumb.
 */
#pragma warning disable CS0169, CS0649, CS1591, CS8618
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme {
    public partial class DesignTheme : Styles {
        
        
        private partial class d {
            
            
            /// <summary>
            /// Each call creates a fresh NameScope and tree, so the same part names in several
            /// slider instances never collide. The nested BeginInit calls are closed in reverse
            /// order: thumb, buttons, track, grid, then root.
            /// </summary>
            public static object Build_210(IServiceProvider serviceProvider) {
                var nameScope = new NameScope();
                var errors = new DataValidationErrors();
                // The scope is attached to the root before any part is registered, so every name
                // below is resolved within this one template instance.
                NameScope.SetNameScope(errors, nameScope);
                errors.BeginInit();

                var container = new Grid();
                container.BeginInit();
                errors.Content = container;
                container.Name = "SliderContainer";
                nameScope.Register("SliderContainer", container);
                container.SetValue(Layoutable.MinHeightProperty, 28d, BindingPriority.Template);
                container.SetValue(Panel.BackgroundProperty, (IBrush)new ImmutableSolidColorBrush(16777215u), BindingPriority.Template);

                var track = new Track();
                track.BeginInit();
                container.Children.Add(track);
                track.Name = "PART_Track";
                nameScope.Register("PART_Track", track);
                // These template bindings mirror the slider's direction, Minimum and Maximum,
                // while Orientation is fixed to horizontal rather than bound.
                track[!Track.IsDirectionReversedProperty] = new TemplateBinding(Slider.IsDirectionReversedProperty);
                track[!Track.MaximumProperty] = new TemplateBinding(RangeBase.MaximumProperty);
                track[!Track.MinimumProperty] = new TemplateBinding(RangeBase.MinimumProperty);
                track.SetValue(Track.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
                // TwoWay lets the Track push Value changes, such as a thumb drag, back to the
                // slider, not only read them.
                track[!Track.ValueProperty] = new TemplateBinding(RangeBase.ValueProperty) {
                            Mode = BindingMode.TwoWay,
                };

                var decreaseButton = new RepeatButton();
                decreaseButton.BeginInit();
                // Template priority outranks style setters, so the height, focus and brush set
                // here win over the BelrirelSliderTrackPiece theme.
                track.SetValue(Track.DecreaseButtonProperty, (Button)decreaseButton, BindingPriority.Template);
                decreaseButton.Name = "PART_DecreaseButton";
                nameScope.Register("PART_DecreaseButton", decreaseButton);
                decreaseButton.SetValue(Layoutable.HeightProperty, 5d, BindingPriority.Template);
                // The decrease piece takes the slider's Foreground as its Background, whereas the
                // increase piece uses the slider's Background, so the two sides of the thumb can
                // differ in color.
                decreaseButton[!TemplatedControl.BackgroundProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
                // Focusable is false, so these track pieces cannot take keyboard focus.
                decreaseButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                SetTheme(decreaseButton, "BelrirelSliderTrackPiece", serviceProvider);
                decreaseButton.EndInit();

                var increaseButton = new RepeatButton();
                increaseButton.BeginInit();
                track.SetValue(Track.IncreaseButtonProperty, (Button)increaseButton, BindingPriority.Template);
                increaseButton.Name = "PART_IncreaseButton";
                nameScope.Register("PART_IncreaseButton", increaseButton);
                increaseButton.SetValue(Layoutable.HeightProperty, 5d, BindingPriority.Template);
                increaseButton[!TemplatedControl.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
                increaseButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                SetTheme(increaseButton, "BelrirelSliderTrackPiece", serviceProvider);
                increaseButton.EndInit();

                var thumb = new Thumb();
                thumb.BeginInit();
                // The thumb is assigned through the Thumb property rather than through SetValue at
                // Template priority as the buttons are.
                track.Thumb = thumb;
                thumb.Name = "thumb";
                nameScope.Register("thumb", thumb);
                thumb.SetValue(Layoutable.WidthProperty, 16d, BindingPriority.Template);
                thumb.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);
                thumb.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                thumb.SetValue(TemplatedControl.PaddingProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                // The brush comes from a resource observable looked up from the thumb's own place
                // in the tree, so the background follows the resource if it changes.
                thumb.Bind(TemplatedControl.BackgroundProperty, thumb.GetResourceObservable("BrushPurple500"), BindingPriority.Template);
                thumb.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                SetTheme(thumb, "BelrirelSliderThumb", serviceProvider);
                thumb.EndInit();

                track.EndInit();
                container.EndInit();
                errors.EndInit();
                // Only the root is returned; the parts are reached through the name scope attached
                // to it.
                return errors;
            }
            
            public static object Build_211(IServiceProvider serviceProvider) {
                var brush = new SolidColorBrush();
                // ProvideValue may yield a binding or a Color. The brush binds to a binding or
                // copies a Color, and on any other result it keeps its default Color.
                object color = new StaticResourceExtension("ColorToggleButtonBackground").ProvideValue(serviceProvider);
                if (color is BindingBase colorBinding)
                    brush.Bind(SolidColorBrush.ColorProperty, colorBinding);
                else if (color is Color colorValue)
                    brush.Color = colorValue;
                return brush;
            }

            private static void SetTheme(StyledElement element, string key, IServiceProvider serviceProvider) {
                // A binding is attached with Bind, while any other result is cast with "as". A
                // value that is not a ControlTheme therefore becomes null and is stored at
                // Template priority.
                object theme = new StaticResourceExtension(key).ProvideValue(serviceProvider);
                if (theme is BindingBase themeBinding)
                    element.Bind(StyledElement.ThemeProperty, themeBinding);
                else
                    element.SetValue(StyledElement.ThemeProperty, theme as ControlTheme, BindingPriority.Template);
            }
        }
    }
}
