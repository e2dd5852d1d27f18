/*
 * Read-only row that pairs a tag label with a detail text.
 */
namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public sealed class DrillDayUnscoredRowViewModel
{
    public string TagLabel { get; }

    public string Detail { get; }
}
