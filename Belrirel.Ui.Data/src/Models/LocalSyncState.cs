namespace Belrirel.Ui.Data.Models;

/// <summary>
/// Generic key/value store for values that need to survive app restarts.
/// </summary>
public class LocalSyncState
{
    public string Key { get; set; } = "";
    public string? Value { get; set; }
}

public static class LocalSyncStateKeys
{
    /// <summary>
    /// Per-user values combine these base keys through ForUser. For example,
    /// ForUser(DrillHandChangesCursor, "u1") gives "drills.hands.changes.cursor:u1", while a null
    /// or empty id leaves the key unscoped and shared.
    /// </summary>
    public const string DrillHandChangesCursor = "drills.hands.changes.cursor";
    public const string DrillHandSyncedThrough = "drills.hands.changes.syncedThrough";
    public const string DrillHandCaughtUp = "drills.hands.changes.caughtUp";

    /// <summary>
    /// Resume cursor for drill configuration changes.
    /// </summary>
    public const string DrillConfigurationChangesCursor = "drills.configurations.changes.cursor";

    /// <summary>
    /// Which signed-in account's session is stored in the local database right now.
    /// </summary>
    public const string SignedInUserId = "sync.account.userId";

    /// <summary>
    /// Stamps a per-user identity onto a <see cref="LocalSyncState"/> key.
    /// Null or empty <paramref name="userId"/> falls back to the raw, unscoped key.
    /// </summary>
    public static string ForUser(string key, string? userId) =>
        string.IsNullOrEmpty(userId) ? key : $"{key}:{userId}";
}
