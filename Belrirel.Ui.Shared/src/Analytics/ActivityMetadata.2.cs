/*
 * Describes one tracked activity: its required type plus an optional sim pack, drill type and
 * Teltetec id.
 */
namespace Belrirel.Ui.Shared.Analytics;

public record ActivityMetadata
{
    public required ActivityType ActivityType { get; init; }

    public Guid? SimPackId { get; init; }

    public string? DrillType { get; init; }

    public Guid? TeltetecId { get; init; }
}
