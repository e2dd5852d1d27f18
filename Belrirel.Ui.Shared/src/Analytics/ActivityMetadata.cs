namespace Belrirel.Ui.Shared.Analytics;

/// <summary>
/// Input to IActivityDurationTracker.StartActivity. As a record, two instances holding the same
/// values compare equal.
/// </summary>
public record ActivityMetadata
{
    /// <summary>
    /// The activity type.
    /// </summary>
    public required ActivityType ActivityType { get; init; }

    /// <summary>
    /// The ID of the simulation pack. Only relevant for drills and SIM browsing.
    /// </summary>
    public Guid? SimPackId { get; init; }

    /// <summary>
    /// The type of drill. Only relevant for drills.
    /// </summary>
    public string? DrillType { get; init; }

    /// <summary>
    /// The ID of the Teltetec, if relevant.
    /// </summary>
    public Guid? TeltetecId { get; init; }
}
