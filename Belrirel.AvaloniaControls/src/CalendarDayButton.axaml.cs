/*
 * A calendar day Button that carries an optional numeric score along with selected, selectable and
 * completed flags. A class handler on Score turns the number into score pseudo-classes that styles
 * can match. The three boolean flags are plain styled properties with no handler in this class.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;

namespace Belrirel.AvaloniaControls;

[PseudoClasses(":selected", ":today", ":available", ":bad-score", "average-score", "good-score", ":perfect-score", ":complete")]
public class CalendarDayButton : Button, ISelectable
{
    /// <summary>
    /// Null by default, and a null score leaves the score pseudo-classes untouched.
    /// </summary>
    public static readonly StyledProperty<double?> ScoreProperty =
        AvaloniaProperty.Register<CalendarDayButton, double?>(nameof(Score), defaultValue: null);
    
    public static readonly StyledProperty<bool> IsSelectedProperty =
        AvaloniaProperty.Register<CalendarDayButton, bool>(nameof(IsSelected), defaultValue: false);

    public static readonly StyledProperty<bool> IsSelectableProperty =
        AvaloniaProperty.Register<CalendarDayButton, bool>(nameof(IsSelectable), defaultValue: false);

    public static readonly StyledProperty<bool> IsCompletedProperty =
        AvaloniaProperty.Register<CalendarDayButton, bool>(nameof(IsCompleted), defaultValue: false);
    
    public double? Score
    {
        get => GetValue(ScoreProperty);
        set => SetValue(ScoreProperty, value);
    }
    
    public bool IsSelected
    {
        get => GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public bool IsSelectable
    {
        get => GetValue(IsSelectableProperty);
        set => SetValue(IsSelectableProperty, value);
    }

    public bool IsCompleted
    {
        get => GetValue(IsCompletedProperty);
        set => SetValue(IsCompletedProperty, value);
    }

    static CalendarDayButton()
    {
        ScoreProperty.Changed.AddClassHandler<CalendarDayButton>(OnScoreChanged);
    }

    protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
    {
    }

    /// <summary>
    /// The bands are half-open: below 0.5 is bad, 0.5 up to 0.7 is average, 0.7 up to 1 is good,
    /// and exactly 1.0 is perfect. For example, 0.65 sets only :average-score, while 0.7 sets only
    /// :good-score. A value above 1 clears all four. A change to null returns early and keeps the
    /// flags from the previous score.
    /// </summary>
    private static void OnScoreChanged(CalendarDayButton dayButton, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.NewValue is not double newValue)
            return;
        
        dayButton.PseudoClasses.Set(":bad-score", newValue < 0.5);
        dayButton.PseudoClasses.Set(":average-score", newValue >= 0.5 && newValue < 0.7);
        dayButton.PseudoClasses.Set(":good-score", newValue >= 0.7 && newValue < 1);
        dayButton.PseudoClasses.Set(":perfect-score", newValue == 1.0);
    }
}
