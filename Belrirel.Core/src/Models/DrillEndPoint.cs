namespace Belrirel.Core.Models;

/// <summary>
/// If this enum is stored through BelrirelDbContext, it is saved by name, so renaming a member affects
/// existing rows.
/// </summary>
public enum DrillEndPoint
{
    FirstAction = 0,
    StreetEnd = 1,
    HandEnd = 2,
}
