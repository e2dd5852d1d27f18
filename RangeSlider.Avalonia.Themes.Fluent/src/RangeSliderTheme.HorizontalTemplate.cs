/*
 * Builds, in code, the horizontal control template for the range slider. A border hosts a padded
 * container grid, which holds a three-row grid: an optional tick bar above, a RangeTrack in the
 * middle, and an optional tick bar below. The track's range, direction and overlap flag are
 * template-bound to the slider, and its lower and upper selected values are bound both ways. Each
 * thumb gets an attached flyout that shows its rounded value. Sizes and brushes come from theme
 * resource observables, and each named part is registered in the template's name scope.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using RangeSlider.Avalonia.Controls.Primitives;
using RangeBase = RangeSlider.Avalonia.Controls.Primitives.RangeBase;
using RangeSliderControl = RangeSlider.Avalonia.Controls.RangeSlider;

namespace RangeSlider.Avalonia.Themes.Fluent {
    public partial class RangeSliderTheme : Styles, IResourceNode {

        internal FuncControlTemplate<RangeSliderControl> CreateHorizontalTemplate() {
            return new FuncControlTemplate<RangeSliderControl>((slider, scope) => {
                // Binding Margin to the slider's Padding insets all slider content inside the
                // border.
                var sliderContainer = new Grid { Name = "SliderContainer" }.RegisterInNameScope(scope);
                sliderContainer[!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
                sliderContainer.Bind(Panel.BackgroundProperty, sliderContainer.GetResourceObservable("SliderContainerBackground"));
                // This style targets every TickBar under the container. It binds ReservedSpace to
                // the nearest RangeSlider ancestor's TemplateSettings.ThumbBoundsRect, a
                // sub-property path that a plain TemplateBinding on a single property cannot
                // express.
                sliderContainer.Styles.Add(new Style(x => x.OfType<TickBar>()) {
                    Setters = {
                        new Setter(TickBar.ReservedSpaceProperty, new Binding("TemplateSettings.ThumbBoundsRect") {
                            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) {
                                AncestorType = typeof(RangeSliderControl)
                            }
                        })
                    }
                });

                // Every child spans all three columns, so the column split does not divide the
                // tick bars or the track.
                var horizontalTemplate = new Grid {
                    Name = "HorizontalTemplate",
                    ColumnDefinitions = new ColumnDefinitions("Auto,Auto,*")
                }.RegisterInNameScope(scope);
                horizontalTemplate.Bind(Layoutable.MinHeightProperty, horizontalTemplate.GetResourceObservable("SliderHorizontalHeight"));

                // Row 0 and row 2 take their heights from the pre- and post-content margin
                // resources, and row 1 sizes to the track. The top tick bar keeps the default row
                // 0, the track goes in row 1 and the bottom tick bar in row 2.
                var preContentRow = new RowDefinition();
                preContentRow.Bind(RowDefinition.HeightProperty, horizontalTemplate.GetResourceObservable("SliderPreContentMargin"));
                var postContentRow = new RowDefinition();
                postContentRow.Bind(RowDefinition.HeightProperty, horizontalTemplate.GetResourceObservable("SliderPostContentMargin"));
                horizontalTemplate.RowDefinitions.Add(preContentRow);
                horizontalTemplate.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                horizontalTemplate.RowDefinitions.Add(postContentRow);

                // Bottom alignment plus a 4-unit bottom margin keeps the top tick bar close to the
                // track with a small gap. The bottom tick bar mirrors this with top alignment and
                // a top margin.
                var topTickBar = CreateTickBar("TopTickBar", scope, new Thickness(0, 0, 0, 4), VerticalAlignment.Bottom, TickBarPlacement.Top);
                Grid.SetColumnSpan(topTickBar, 3);
                horizontalTemplate.Children.Add(topTickBar);

                var bottomTickBar = CreateTickBar("BottomTickBar", scope, new Thickness(0, 4, 0, 0), VerticalAlignment.Top, TickBarPlacement.Bottom);
                Grid.SetRow(bottomTickBar, 2);
                Grid.SetColumnSpan(bottomTickBar, 3);
                horizontalTemplate.Children.Add(bottomTickBar);

                var track = new RangeTrack { Name = "PART_Track" }.RegisterInNameScope(scope);
                Grid.SetRow(track, 1);
                Grid.SetColumnSpan(track, 3);
                // Minimum and Maximum flow one way from the slider.
                track[!RangeTrack.MinimumProperty] = new TemplateBinding(RangeBase.MinimumProperty);
                track[!RangeTrack.MaximumProperty] = new TemplateBinding(RangeBase.MaximumProperty);
                // TwoWay lets value changes made by the track, such as thumb drags, write back to
                // the slider's selected values.
                track[!RangeTrack.LowerSelectedValueProperty] = new TemplateBinding(RangeBase.LowerSelectedValueProperty) { Mode = BindingMode.TwoWay };
                track[!RangeTrack.UpperSelectedValueProperty] = new TemplateBinding(RangeBase.UpperSelectedValueProperty) { Mode = BindingMode.TwoWay };
                track[!RangeTrack.IsDirectionReversedProperty] = new TemplateBinding(RangeSliderControl.IsDirectionReversedProperty);
                // Orientation is fixed rather than bound, because this template lays the track out
                // horizontally.
                track.SetValue(RangeTrack.OrientationProperty, Orientation.Horizontal);
                track[!RangeTrack.IsThumbOverlapProperty] = new TemplateBinding(RangeSliderControl.IsThumbOverlapProperty);
                // The background repeat button takes the slider's Background and the foreground
                // button takes its Foreground, through the backgroundSource argument.
                track.SetValue(RangeTrack.BackgroundButtonProperty, CreateRepeatButton("PART_BackgroundButton", scope, TemplatedControl.BackgroundProperty));
                track.SetValue(RangeTrack.ForegroundButtonProperty, CreateRepeatButton("PART_ForegroundButton", scope, TemplatedControl.ForegroundProperty));
                // Each thumb gets its own style class and reads its flyout text from the matching
                // track property.
                track.SetValue(RangeTrack.LowerThumbProperty, CreateThumb("PART_LowerThumb", scope, RangeBase.LowerSelectedValueProperty, "LowerThumbStyle", track, "LowerSelectedValue"));
                track.SetValue(RangeTrack.UpperThumbProperty, CreateThumb("PART_UpperThumb", scope, RangeBase.UpperSelectedValueProperty, "UpperThumbStyle", track, "UpperSelectedValue"));
                horizontalTemplate.Children.Add(track);

                sliderContainer.Children.Add(horizontalTemplate);

                var border = new Border { Child = sliderContainer };
                border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
                border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
                border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

                // The DataValidationErrors wrapper lets validation errors on the slider be shown
                // around the bordered content.
                return new DataValidationErrors { Content = border };
            });
        }

        /// <summary>
        /// Static because it reads no theme state. It creates a tick bar that starts hidden and
        /// mirrors the slider's ticks, frequency, orientation and range.
        /// </summary>
        private static TickBar CreateTickBar(string name, INameScope scope, Thickness margin, VerticalAlignment verticalAlignment, TickBarPlacement placement) {
            var tickBar = new TickBar {
                Name = name,
                Margin = margin,
                VerticalAlignment = verticalAlignment,
                Placement = placement
            }.RegisterInNameScope(scope);
            // Hidden at template priority, so the slider's tick placement styles can show it.
            tickBar.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            tickBar[!TickBar.TicksProperty] = new TemplateBinding(RangeSliderControl.TicksProperty);
            tickBar[!TickBar.TickFrequencyProperty] = new TemplateBinding(RangeSliderControl.TickFrequencyProperty);
            tickBar[!TickBar.OrientationProperty] = new TemplateBinding(RangeSliderControl.OrientationProperty);
            tickBar[!TickBar.MinimumProperty] = new TemplateBinding(RangeBase.MinimumProperty);
            tickBar[!TickBar.MaximumProperty] = new TemplateBinding(RangeBase.MaximumProperty);
            // Height and fill follow theme resources, so they update when the resources change.
            tickBar.Bind(Layoutable.HeightProperty, tickBar.GetResourceObservable("SliderOutsideTickBarThemeHeight"));
            tickBar.Bind(TickBar.FillProperty, tickBar.GetResourceObservable("SliderTickBarFill"));
            return tickBar;
        }

        /// <summary>
        /// An instance method because it calls FindControlTheme on this theme. Focusable is false
        /// so the repeat button cannot take keyboard focus.
        /// </summary>
        private RepeatButton CreateRepeatButton(string name, INameScope scope, AvaloniaProperty backgroundSource) {
            var button = new RepeatButton {
                Name = name,
                Theme = FindControlTheme("FluentRangeSliderHorizontalRepeatButton"),
                Focusable = false
            }.RegisterInNameScope(scope);
            // Background comes from whichever slider property the caller passes in.
            button[!TemplatedControl.BackgroundProperty] = new TemplateBinding(backgroundSource);
            return button;
        }

        /// <summary>
        /// Builds one thumb: sizes and background come from resources, the thumb carries the style
        /// class thumbClass, and a value flyout is attached to it.
        /// </summary>
        private Thumb CreateThumb(string name, INameScope scope, AvaloniaProperty valueProperty, string thumbClass, RangeTrack track, string trackValuePath) {
            var thumb = new Thumb {
                Name = name,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0),
                Theme = FindControlTheme("FluentRangeSliderThumbTheme")
            }.RegisterInNameScope(scope);
            thumb.Bind(Layoutable.WidthProperty, thumb.GetResourceObservable("SliderHorizontalThumbWidth"));
            thumb.Bind(Layoutable.HeightProperty, thumb.GetResourceObservable("SliderHorizontalThumbHeight"));
            thumb.Bind(TemplatedControl.BackgroundProperty, thumb.GetResourceObservable("SliderThumbBackground"));
            // Tag mirrors the slider's selected value for this thumb through valueProperty.
            thumb[!Control.TagProperty] = new TemplateBinding(valueProperty);
            thumb.Classes.Add(thumbClass);

            var valueText = new TextBlock {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            // The text comes from the track, not the slider, through trackValuePath. The "{0:0}"
            // format rounds to a whole number, so 12.6 shows as "13".
            valueText[!TextBlock.TextProperty] = new Binding(trackValuePath) {
                Source = track,
                StringFormat = "{0:0}"
            };

            // The flyout opens above the thumb and is dismissed when the pointer moves away from
            // it.
            var flyout = new Flyout {
                Placement = PlacementMode.Top,
                ShowMode = FlyoutShowMode.TransientWithDismissOnPointerMoveAway,
                Content = valueText
            };
            // The ThumbFlyout class lets styles target only this flyout's presenter.
            flyout.FlyoutPresenterClasses.Add("ThumbFlyout");
            FlyoutBase.SetAttachedFlyout(thumb, flyout);

            return thumb;
        }
    }
}
