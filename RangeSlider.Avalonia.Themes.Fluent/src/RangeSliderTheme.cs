/*
 * Builds the range slider's Fluent control themes in code and exposes them as the resources of
 * this Styles object. The constructor fills a ResourceDictionary with deferred entries, so each
 * theme factory runs only when its key is first looked up. The two repeat-button themes and the
 * thumb theme supply templates through FuncControlTemplate. Their parts take sizes, corner radii
 * and hover or press brushes from resources looked up dynamically, so these values follow whatever
 * resources are in scope. The explicit IResourceNode member sends lookups to the Styles
 * implementation.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
namespace RangeSlider.Avalonia.Themes.Fluent {
    public partial class RangeSliderTheme : Styles, IResourceNode {
        
        public RangeSliderTheme(IServiceProvider sp = null)        {
            
            BuildResources();
        }

        /// <summary>
        /// Forwards to the inherited Styles lookup, which searches Resources, so the keys added in
        /// BuildResources, including the control's type key, can be found through the interface.
        /// </summary>
        bool IResourceNode.TryGetResource(object key, ThemeVariant theme, out object value) { return TryGetResource(key, theme, out value); }

        private void BuildResources()
        {
            var resources = new ResourceDictionary();
            // AddDeferred stores a factory instead of a finished theme, so a theme that is never
            // requested is never built.
            resources.AddDeferred("FluentRangeSliderHorizontalRepeatButton", _ => CreateHorizontalRepeatButtonTheme());
            resources.AddDeferred("FluentRangeSliderVerticalRepeatButton", _ => CreateVerticalRepeatButtonTheme());
            resources.AddDeferred("FluentRangeSliderThumbTheme", _ => CreateThumbTheme());
            // Keyed by the control's Type rather than a string, which is how Avalonia finds the
            // default ControlTheme for a RangeSlider that sets no Theme of its own.
            resources.AddDeferred(typeof(global::RangeSlider.Avalonia.Controls.RangeSlider), _ => CreateRangeSliderControlTheme());
            // Assigned only once every entry has been added, and it replaces any dictionary the
            // base held.
            Resources = resources;
        }

        private static ControlTheme CreateHorizontalRepeatButtonTheme()
        {
            // The only setter swaps the template, so the RepeatButton keeps its repeat behaviour
            // but draws as a track segment.
            return new ControlTheme(typeof(RepeatButton))
            {
                Setters =
                {
                    new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildHorizontalRepeatButtonTemplate))
                }
            };
        }

        /// <summary>
        /// Two Borders are stacked in one Grid: FocusTarget paints a solid brush over an area
        /// larger than the grid, and TrackBackground draws the visible bar.
        /// </summary>
        private static Control BuildHorizontalRepeatButtonTemplate(TemplatedControl parent, INameScope scope)
        {
            var grid = new Grid();

            var focusTarget = new Border { Name = "FocusTarget" };
            grid.Children.Add(focusTarget);
            focusTarget.RegisterInNameScope(scope);
            // Margins of minus 10 at top and bottom let FocusTarget reach past the grid without
            // changing its layout size. For example, a 12-high cell yields a 32-high painted area.
            focusTarget.SetValue(Layoutable.MarginProperty, new Thickness(0, -10, 0, -10), BindingPriority.Template);
            focusTarget.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(16777215u), BindingPriority.Template);

            var trackBackground = new Border { Name = "TrackBackground" };
            grid.Children.Add(trackBackground);
            trackBackground.RegisterInNameScope(scope);
            // TemplateBinding ties the bar's colour to the RepeatButton's own Background, so any
            // style that sets the button's Background recolours the track.
            trackBackground[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            // Resource observables emit again whenever the resource resolves or changes, so the
            // radius and thickness track the resources in scope.
            trackBackground.Bind(Border.CornerRadiusProperty, trackBackground.GetResourceObservable("ControlCornerRadius"), BindingPriority.Template);
            trackBackground.Bind(Layoutable.HeightProperty, trackBackground.GetResourceObservable("SliderTrackThemeHeight"), BindingPriority.Template);
            // Centring keeps the thin bar in the middle of the taller grid.
            trackBackground.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

            return grid;
        }

        private static ControlTheme CreateVerticalRepeatButtonTheme()
        {
            return new ControlTheme(typeof(RepeatButton))
            {
                Setters =
                {
                    new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildVerticalRepeatButtonTemplate))
                }
            };
        }

        /// <summary>
        /// Mirrors the horizontal template, except that the thickness resource sets Width and the
        /// bar is centred horizontally.
        /// </summary>
        private static Control BuildVerticalRepeatButtonTemplate(TemplatedControl parent, INameScope scope)
        {
            var grid = new Grid();

            var focusTarget = new Border { Name = "FocusTarget" };
            grid.Children.Add(focusTarget);
            focusTarget.RegisterInNameScope(scope);
            focusTarget.SetValue(Layoutable.MarginProperty, new Thickness(0, -10, 0, -10), BindingPriority.Template);
            focusTarget.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(16777215u), BindingPriority.Template);

            var trackBackground = new Border { Name = "TrackBackground" };
            grid.Children.Add(trackBackground);
            trackBackground.RegisterInNameScope(scope);
            trackBackground[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            trackBackground.Bind(Border.CornerRadiusProperty, trackBackground.GetResourceObservable("ControlCornerRadius"), BindingPriority.Template);
            trackBackground.Bind(Layoutable.WidthProperty, trackBackground.GetResourceObservable("SliderTrackThemeHeight"), BindingPriority.Template);
            trackBackground.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);

            return grid;
        }

        private static ControlTheme CreateThumbTheme()
        {
            // The pseudoclass styles below restyle the Border inside the template rather than the
            // Thumb itself.
            return new ControlTheme(typeof(Thumb))
            {
                Setters =
                {
                    new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildThumbTemplate))
                },
                Children =
                {
                    new Style(x => x.Nesting().Class(":pointerover"))
                    {
                        // Nesting() refers to the styled Thumb, and Template().OfType<Border>()
                        // reaches the Border that BuildThumbTemplate creates inside it.
                        Children =
                        {
                            new Style(x => x.Nesting().Template().OfType<Border>())
                            {
                                // While :pointerover applies, this setter overrides the
                                // TemplateBinding background. DynamicResourceExtension keeps the
                                // brush current when resources change.
                                Setters =
                                {
                                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("SliderThumbBackgroundPointerOver"))
                                }
                            }
                        }
                    },
                    new Style(x => x.Nesting().Class(":pressed"))
                    {
                        Children =
                        {
                            new Style(x => x.Nesting().Template().OfType<Border>())
                            {
                                // Listed after the pointer-over style, so when the thumb is both
                                // hovered and pressed, this brush takes effect.
                                Setters =
                                {
                                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("SliderThumbBackgroundPressed"))
                                }
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// The border mirrors the thumb's Background, BorderBrush and BorderThickness, and only its
        /// corner radius comes from a resource.
        /// </summary>
        private static Control BuildThumbTemplate(TemplatedControl parent, INameScope scope)
        {
            var border = new Border();
            border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            border.Bind(Border.CornerRadiusProperty, border.GetResourceObservable("SliderThumbCornerRadius"), BindingPriority.Template);
            return border;
        }
    }
}
