/*
 * Defines a user control that holds the data for one row as Avalonia styled properties: a text
 * label, two float values, a list of floats with a matching list of brushes, and a text brush.
 * Each CLR property only reads or writes its registered styled property through GetValue and
 * SetValue. Because of this, values can come from bindings or styles and raise property change
 * notifications. The constructor's only step is InitializeComponent.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls
{
    public partial class HandClassRow : UserControl
    {

        /// <summary>
        /// Label defaults to null, so the row has no text until a value is set.
        /// </summary>
        public static readonly StyledProperty<string> LabelProperty =
          AvaloniaProperty.Register<HandClassRow, string>(nameof(Label), defaultValue: null);

        public static readonly StyledProperty<float> CombosCountProperty =
            AvaloniaProperty.Register<HandClassRow, float>(nameof(CombosCount), defaultValue: 0f);

        public static readonly StyledProperty<float> PercentOfRangeProperty =
            AvaloniaProperty.Register<HandClassRow, float>(nameof(PercentOfRange), defaultValue: 0f);

        /// <summary>
        /// The frequency list and the brush list are separate properties that both default to null,
        /// and nothing here checks that they have the same length.
        /// </summary>
        public static readonly StyledProperty<IList<float>> StrategyFrequenciesProperty =
            AvaloniaProperty.Register<HandClassRow, IList<float>>(nameof(StrategyFrequencies), defaultValue: null);

        public static readonly StyledProperty<IList<IBrush>> StrategyBrushesProperty =
            AvaloniaProperty.Register<HandClassRow, IList<IBrush>>(nameof(StrategyBrushes), defaultValue: null);

        /// <summary>
        /// Text is black unless a style or binding sets TextBrush.
        /// </summary>
        public static readonly StyledProperty<IBrush> TextBrushProperty =
            AvaloniaProperty.Register<HandClassRow, IBrush>(nameof(TextBrush), defaultValue: Brushes.Black);

        public string Label
        {
            get => GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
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
        public IList<float> StrategyFrequencies
        {
            get => GetValue(StrategyFrequenciesProperty);
            set => SetValue(StrategyFrequenciesProperty, value);
        }

        public IList<IBrush> StrategyBrushes
        {
            get => GetValue(StrategyBrushesProperty);
            set => SetValue(StrategyBrushesProperty, value);
        }

        public IBrush TextBrush
        {
            get => GetValue(TextBrushProperty);
            set => SetValue(TextBrushProperty, value);
        }


        /// <summary>
        /// InitializeComponent loads the content defined in the control's markup.
        /// </summary>
        public HandClassRow()
        {
            InitializeComponent();
            
        }
    }
}
