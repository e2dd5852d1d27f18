namespace Belrirel.Core.Models;

/// <summary>
/// If stored through BelrirelDbContext, the member name is saved, not the number.
/// </summary>
public enum StorageLocation
{
    Local = 0,
    Cloud = 1,
}
