/*
 * Represents a calendar day as a button that carries a nullable score, a selected flag, a
 * selectable flag and a completed flag as styled properties. Whenever Score changes, the class
 * handler registered in the static constructor maps the new value onto score pseudo-classes that
 * styles can match.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;

namespace Belrirel.AvaloniaControls;

[PseudoClasses(
    ":selected",
    ":today",
    ":available",
    ":bad-score",
    "average-score",
    "good-score",
    ":perfect-score",
    ":complete")]
public class CalendarDayButton : Button, ISelectable {
    public static readonly StyledProperty<double?> ScoreProperty =
        AvaloniaProperty.Register<CalendarDayButton, double?>(nameof(Score));

    public static readonly StyledProperty<bool> IsSelectedProperty =
        AvaloniaProperty.Register<CalendarDayButton, bool>(nameof(IsSelected));

    public static readonly StyledProperty<bool> IsSelectableProperty =
        AvaloniaProperty.Register<CalendarDayButton, bool>(nameof(IsSelectable));

    public static readonly StyledProperty<bool> IsCompletedProperty =
        AvaloniaProperty.Register<CalendarDayButton, bool>(nameof(IsCompleted));

    public double? Score {
        get => GetValue(ScoreProperty);
        set => SetValue(ScoreProperty, value);
    }
    
    public bool IsSelected {
        get => GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public bool IsSelectable {
        get => GetValue(IsSelectableProperty);
        set => SetValue(IsSelectableProperty, value);
    }

    public bool IsCompleted {
        get => GetValue(IsCompletedProperty);
        set => SetValue(IsCompletedProperty, value);
    }

    static CalendarDayButton() {
        ScoreProperty.Changed.AddClassHandler<CalendarDayButton>(OnScoreChanged);
    }
    
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {}
    
    private static void OnScoreChanged(CalendarDayButton dayButton, AvaloniaPropertyChangedEventArgs e) {
        double changedValue;
        // A null Score, or any value that is not a double, returns early and leaves the previous
        // score pseudo-classes as they were.
        if (e.NewValue is double value) {
            changedValue = value;
        }
        else {
            return;
        }
        
        // The ranges are half-open, so at most one class is on at a time. For example, 0.65 sets
        // only :average-score, 0.7 sets :good-score, and anything above 1.0 sets none.
        dayButton.PseudoClasses.Set(":bad-score", changedValue < 0.5);
        dayButton.PseudoClasses.Set(":average-score", changedValue is >= 0.5 and < 0.7);
        dayButton.PseudoClasses.Set(":good-score", changedValue is >= 0.7 and < 1.0);
        dayButton.PseudoClasses.Set(":perfect-score", changedValue == 1.0);
    }
}
