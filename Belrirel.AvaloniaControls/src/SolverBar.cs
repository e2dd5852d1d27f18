using System;
using System.Globalization;
using Avalonia.Controls.Documents;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The solver's strategy as one horizontal bar: a segment per action, as wide as its frequency,
/// with the chosen action outlined.
/// </summary>
public class SolverBar : Control
{
    public static readonly StyledProperty<SolverBarModel?> ModelProperty =
        AvaloniaProperty.Register<SolverBar, SolverBarModel?>(nameof(Model));

    public static readonly StyledProperty<bool> ShowsActionLabelsProperty =
        AvaloniaProperty.Register<SolverBar, bool>(nameof(ShowsActionLabels));

    static SolverBar()
    {
        AffectsRender<SolverBar>(ModelProperty, ShowsActionLabelsProperty);
        AffectsMeasure<SolverBar>(ShowsActionLabelsProperty);
    }

    public SolverBarModel? Model
    {
        get => GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }

    /// <summary>Writes each action's label and frequency inside its segment where it fits.</summary>
    public bool ShowsActionLabels
    {
        get => GetValue(ShowsActionLabelsProperty);
        set => SetValue(ShowsActionLabelsProperty, value);
    }

    // Without a set height the bar is 12 px, or 20 px when it carries labels.
    protected override Size MeasureOverride(Size availableSize) =>
        new(0, ShowsActionLabels ? 20 : 12);

    public override void Render(DrawingContext context)
    {
        base.Render(context);
        if (Model == null) return;

        var x = 0d;
        var height = Bounds.Height;
        foreach (var segment in Model.Segments)
        {
            var width = Bounds.Width * segment.Frequency;
            var rect = new Rect(x, 0, width, height);
            context.DrawRectangle(new SolidColorBrush(Color.Parse(segment.Color)), null, rect);
            if (segment.IsChosen)
                context.DrawRectangle(null, new Pen(Brushes.White, 1), rect.Deflate(0.5));

            if (ShowsActionLabels)
            {
                var text = new FormattedText($"{segment.Label} {segment.Frequency:P0}", CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface(TextElement.GetFontFamily(this)), Math.Max(8, height * 0.55), Brushes.Black);
                // A label wider than its segment is left out rather than overlapping the next one.
                if (text.Width + 4 <= width)
                    context.DrawText(text, new Point(x + (width - text.Width) / 2, (height - text.Height) / 2));
            }
            x += width;
        }
    }
}
