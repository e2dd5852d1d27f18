/*
 * Holds the observable display state of one calendar day cell: the full constructor fills the
 * date, its label and the status flags, while the parameterless one makes an empty placeholder
 * cell.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.Teltetec;

public partial class CalendarDayInfo : ObservableObject
{
    public CalendarDayInfo(
        DateOnly date, 
        bool isCompleted, 
        bool isAvailable,
        bool isSelectable, 
        double? score, 
        bool isSelected = false)
    {
        Date = date;
        // The month name comes from the current culture, so the label changes with the UI
        // language.
        DateString = date.ToString("MMMM d"); // Format as month, day (no year)
        IsCompleted = isCompleted;
        IsSelectable = isSelectable;
        IsAvailable = isAvailable;
        Score = score;
        IsSelected = isSelected;
        IsEmpty = false;

    }
    
    /// <summary>
    /// Only IsEmpty is set, so Date keeps its default and both display properties below return
    /// empty strings.
    /// </summary>
    public CalendarDayInfo()
    {
        IsEmpty = true;
    }

    /// <summary>
    /// The toolkit generates a public property for each marked field that raises change
    /// notifications when set.
    /// </summary>
    [ObservableProperty] private DateOnly _date;
    
    [ObservableProperty] private string _dateString = "";

    [ObservableProperty] private DateOnly? _completedDate;
    [ObservableProperty] private bool _isCompleted;
    
    [ObservableProperty] private bool _isAvailable;
    [ObservableProperty] private bool _isSelectable;
    [ObservableProperty] private bool _isSelected;
    [ObservableProperty] private bool _isEmpty;

    [ObservableProperty] private double? _score;
    
    /// <summary>
    /// Neither constructor sets the completion date or these streak fields, so callers must assign
    /// them after construction.
    /// </summary>
    [ObservableProperty] private int? _streakLength;
    [ObservableProperty] private int _totalStreakLength;
    [ObservableProperty] private int _startingStreakLength;
    [ObservableProperty] private bool _isStreakBreak;
    [ObservableProperty] private bool _isStreakBreakRecoverable;
    [ObservableProperty] private bool _countsTowardsStreak;
    [ObservableProperty] private DailyStreakKind _dailyStreakKind;
    
    /// <summary>
    /// Day 5 gives "5" here without padding, while FormattedDay pads it to "05".
    /// </summary>
    public string DayOfMonth => !IsEmpty ? Date.Day.ToString() : "";

    public string FormattedDay => !IsEmpty ? Date.ToString("MMMM dd, yyyy") : "";
}
