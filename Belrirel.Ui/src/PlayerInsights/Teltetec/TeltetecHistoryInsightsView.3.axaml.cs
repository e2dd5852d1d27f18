/*
 * Builds in code the visual trees for an activity bar chart. One factory makes a single bar cell
 * whose texts, bar height and bar colour bind to an activity bar view model, and two factories
 * make UniformGrid panels. The service provider lets markup extensions such as the responsive
 * margin resolve their values.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

public partial class TeltetecHistoryInsightsView : UserControl
{
    private partial class ActivityBarTemplates
    {
        public static object Build_7(IServiceProvider serviceProvider)
        {
            var root = new StackPanel();
            // Default keeps only 3 units of horizontal margin, while the Small variant also adds 8
            // units above and below.
            var margin = new ResponsiveThicknessExtension
            {
                Default = new Thickness(3.0, 0.0, 3.0, 0.0),
                Small = new Thickness(3.0, 8.0, 3.0, 8.0)
            };
            // ProvideValue needs the service provider, and binding its result rather than
            // assigning it lets the margin follow whatever the extension yields.
            root.Bind(Layoutable.MarginProperty, margin.ProvideValue(serviceProvider));
            root.Spacing = 6.0;

            var barArea = new Panel { Height = 100.0 };
            root.Children.Add(barArea);

            // Bottom alignment inside the 100-unit area makes bars of different BarHeight share
            // one baseline and grow upward, with the value label riding on top of each bar.
            var barStack = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                Spacing = 2.0
            };
            barArea.Children.Add(barStack);

            var label = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
            label.Classes.Add("label-xs");
            // A resource observable keeps the brush in step with the theme resource instead of
            // copying it once.
            label.Bind(TextBlock.ForegroundProperty, label.GetResourceObservable("BrushGreyscale400"));
            label.Bind(TextBlock.TextProperty, new Binding(nameof(TeltetecActivityBarViewModel.Label)));
            barStack.Children.Add(label);

            var bar = new Border { CornerRadius = new CornerRadius(4.0) };
            bar.Bind(Layoutable.HeightProperty, new Binding(nameof(TeltetecActivityBarViewModel.BarHeight)));
            // BarFill turns the ActivityTone value into the bar's background brush.
            bar.Bind(Border.BackgroundProperty, new Binding(nameof(TeltetecActivityBarViewModel.ActivityTone))
            {
                Converter = TeltetecHistoryInsightsConverters.BarFill
            });
            barStack.Children.Add(bar);

            var captions = new StackPanel();
            root.Children.Add(captions);

            var topLabel = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
            topLabel.Classes.Add("label-xs");
            topLabel.Bind(TextBlock.ForegroundProperty, topLabel.GetResourceObservable("BrushGreyscale500"));
            topLabel.Bind(TextBlock.TextProperty, new Binding(nameof(TeltetecActivityBarViewModel.TopLabel)));
            captions.Children.Add(topLabel);

            var subLabel = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
            subLabel.Classes.Add("label-xs");
            subLabel.Bind(TextBlock.ForegroundProperty, subLabel.GetResourceObservable("BrushGreyscale600"));
            // When HasSubLabel is false the caption is hidden rather than showing empty text.
            subLabel.Bind(Visual.IsVisibleProperty, new Binding(nameof(TeltetecActivityBarViewModel.HasSubLabel)));
            subLabel.Bind(TextBlock.TextProperty, new Binding(nameof(TeltetecActivityBarViewModel.SubLabel)));
            captions.Children.Add(subLabel);

            return root;
        }

        public static object Build_8(IServiceProvider serviceProvider)
        {
            var grid = new UniformGrid();
            // Template priority ranks below a local value, so setting Columns locally replaces the
            // seven.
            grid.SetValue(UniformGrid.ColumnsProperty, 7, BindingPriority.Template);
            return grid;
        }

        public static object Build_9(IServiceProvider serviceProvider)
        {
            var grid = new UniformGrid();
            // Columns is left unset here, so UniformGrid picks its own count unless a style for
            // the activity-bars class sets one.
            grid.Classes.Add("activity-bars");
            return grid;
        }
    }
}
