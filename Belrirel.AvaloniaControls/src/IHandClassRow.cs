namespace Belrirel.AvaloniaControls;

/// <summary>A row of the hand-class matrix: its label and the stacked strategy bar it draws.</summary>
public interface IHandClassRow
{
    string Label { get; }

    IBrush TextBrush { get; }

    IList<float> StrategyFrequencies { get; }

    IList<IBrush> StrategyBrushes { get; }

    float CombosCount { get; }

    float PercentOfRange { get; }

    bool IsSelected { get; set; }
}
