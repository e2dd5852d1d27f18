namespace Belrirel.Core.Models.Drill;

/// <summary>
/// If stored through BelrirelDbContext, the member name is saved, not the number.
/// </summary>
public enum DrillType
{
    Normal = 0,
    QuickPlay = 1,
    LeaderBoard = 2
}
