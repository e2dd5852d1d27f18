/*
 * Draws a horizontal bar split into colored segments, one per entry of StrategyFrequencies, laid
 * left to right with widths proportional to each frequency. Values arrive through Avalonia styled
 * properties.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using System.Collections.Generic;

namespace Belrirel.AvaloniaControls
{
    public class HandCategoryBar : Control
    {
        public static readonly StyledProperty<IList<float>?> StrategyFrequenciesProperty =
            AvaloniaProperty.Register<HandCategoryBar, IList<float>?>(nameof(StrategyFrequencies));

        public static readonly StyledProperty<IList<IBrush>?> StrategyColorsProperty =
            AvaloniaProperty.Register<HandCategoryBar, IList<IBrush>?>(nameof(StrategyColors));

        public static readonly StyledProperty<float> CombosCountProperty =
            AvaloniaProperty.Register<HandCategoryBar, float>(nameof(CombosCount));

        public static readonly StyledProperty<float> PercentOfRangeProperty =
            AvaloniaProperty.Register<HandCategoryBar, float>(nameof(PercentOfRange));

        static HandCategoryBar()
        {
            // Listing these two properties makes assigning either one invalidate the visual so
            // Render reruns; changing a list's contents in place without assigning a new list does
            // not trigger this.
            AffectsRender<HandCategoryBar>(StrategyFrequenciesProperty, StrategyColorsProperty);
        }

        public IList<float>? StrategyFrequencies
        {
            get => GetValue(StrategyFrequenciesProperty);
            set => SetValue(StrategyFrequenciesProperty, value);
        }

        public IList<IBrush>? StrategyColors
        {
            get => GetValue(StrategyColorsProperty);
            set => SetValue(StrategyColorsProperty, value);
        }

        public float CombosCount
        {
            get => GetValue(CombosCountProperty);
            set => SetValue(CombosCountProperty, value);
        }

        public float PercentOfRange
        {
            get => GetValue(PercentOfRangeProperty);
            set => SetValue(PercentOfRangeProperty, value);
        }

        public override void Render(DrawingContext context)
        {
            base.Render(context);

            // With either list null or empty the bar is left blank.
            if (StrategyColors == null || StrategyColors.Count == 0 ||
                StrategyFrequencies == null || StrategyFrequencies.Count == 0)
                return;

            double currentX = 0;
            for (int i = 0; i < StrategyFrequencies.Count; i++)
            {
                float frequency = StrategyFrequencies[i];
                // Colors are matched to frequencies by index, so StrategyColors needs at least as
                // many entries as StrategyFrequencies.
                IBrush brush = StrategyColors[i];

                double height = Bounds.Height;
                // Frequencies act as fractions of the full width: with Width 200 and frequencies
                // 0.25 and 0.75, segments span x 0 to 50 and 50 to 200; a sum below 1 leaves the
                // right end empty.
                double barWidth = Bounds.Width * frequency;

                context.DrawRectangle(brush, null, new Rect(currentX, 0, barWidth, height));

                currentX += barWidth;
            }
        }
    }
}
