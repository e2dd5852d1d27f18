/*
 * Builds, in code, the visuals for a summary of drill ratings: a grid panel that lays out tally
 * rows, and a row template showing a colored swatch, a label, a proportional bar and a count. Each
 * row binds by name to DrillRatingTallyViewModel properties, so its DataContext is expected to be
 * a tally item. The swatch and the bar share one converter binding on Rating, so both show the
 * same color. Theme resources and the responsive column count are resolved through the
 * IServiceProvider passed to each builder.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillSummaryView : UserControl
{
    public DrillSummaryView() { InitializeComponent(); }

    internal static class Templates
    {
        public static object BuildTallyPanel(IServiceProvider serviceProvider)
        {
            var grid = new UniformGrid();
            // Template priority lets a local value set on the grid take precedence over this
            // spacing.
            grid.SetValue(UniformGrid.ColumnSpacingProperty, 40d, BindingPriority.Template);
            // The column count comes from the responsive extension and is bound rather than set:
            // two columns by default, one on small layouts.
            var columns = new ResponsiveIntExtension { Default = 2, Small = 1 };
            grid.Bind(UniformGrid.ColumnsProperty, columns.ProvideValue(serviceProvider));
            return grid;
        }

        public static object BuildTallyRow(IServiceProvider serviceProvider)
        {
            var row = new DockPanel { Margin = new Thickness(0, 8, 0, 8) };

            var legend = new StackPanel
            {
                Width = 94,
                VerticalAlignment = VerticalAlignment.Center,
                Orientation = Orientation.Horizontal,
                Spacing = 9
            };
            // Docking order matters: the legend and count must be added before the bar, because
            // the last child of a DockPanel fills the remaining width.
            DockPanel.SetDock(legend, Dock.Left);
            row.Children.Add(legend);

            var swatch = new Rectangle
            {
                Width = 9,
                Height = 9,
                VerticalAlignment = VerticalAlignment.Center,
                RadiusX = 3,
                RadiusY = 3
            };
            swatch.Bind(Shape.FillProperty, RatingBrushBinding());
            legend.Children.Add(swatch);

            var label = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            label.Classes.Add("label-s");
            label.SetValue(TextBlock.ForegroundProperty, new StaticResourceExtension("BrushGreyscale200").ProvideValue(serviceProvider));
            label.Bind(TextBlock.TextProperty, new Binding(nameof(DrillRatingTallyViewModel.Label)));
            legend.Children.Add(label);

            var count = new TextBlock
            {
                Width = 24,
                VerticalAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Right
            };
            count.Classes.Add("label-s");
            DockPanel.SetDock(count, Dock.Right);
            count.SetValue(TextBlock.ForegroundProperty, new StaticResourceExtension("BrushGreyscale050").ProvideValue(serviceProvider));
            count.Bind(TextBlock.TextProperty, new Binding(nameof(DrillRatingTallyViewModel.Count)));
            row.Children.Add(count);

            var bar = new ProgressBar
            {
                Height = 10,
                MinWidth = 0,
                Margin = new Thickness(12, 0, 12, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Background = new ImmutableSolidColorBrush(0x12FFFFFFu),
                CornerRadius = new CornerRadius(6)
            };
            bar.Bind(TemplatedControl.ForegroundProperty, RatingBrushBinding());
            // Value is Count and Maximum is Total, so a count of 3 out of 12 fills a quarter of
            // the bar.
            bar.Bind(RangeBase.MaximumProperty, new Binding(nameof(DrillRatingTallyViewModel.Total)));
            bar.Bind(RangeBase.ValueProperty, new Binding(nameof(DrillRatingTallyViewModel.Count)));
            row.Children.Add(bar);

            return row;
        }

        /// <summary>
        /// Returns a new Binding on each call, so the swatch and the bar each get their own
        /// instance.
        /// </summary>
        private static Binding RatingBrushBinding() =>
            new Binding(nameof(DrillRatingTallyViewModel.Rating))
            {
                Converter = BelrirelConverters.RatingToForegroundBrush
            };
    }
}
