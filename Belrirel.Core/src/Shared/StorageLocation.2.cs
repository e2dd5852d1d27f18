namespace Belrirel.Core.Shared;

/// <summary>
/// Enum containing the two potential storage locations.
/// </summary>
public enum StorageLocation
{
    /// <summary>
    /// Local and Cloud are the only two storage locations.
    /// </summary>
    Local,
    Cloud,
}
