/*
 * Holds local sync state as key/value rows and the keys they use, optionally scoped per user.
 */
namespace Belrirel.Ui.Data.Models;

/// <summary>Generic local sync cursor/value row used by app sync services.</summary>
public class LocalSyncState
{
    public string Key { get; set; } = "";
    public string? Value { get; set; }
}

public static class LocalSyncStateKeys
{
    public const string DrillHandChangesCursor = "drills.hands.changes.cursor";
    public const string DrillHandSyncedThrough = "drills.hands.changes.syncedThrough";
    public const string DrillHandCaughtUp = "drills.hands.changes.caughtUp";
    public const string DrillConfigurationChangesCursor = "drills.configurations.changes.cursor";
    public const string SignedInUserId = "sync.account.userId";

    /// <summary>
    /// Appends ":" and the user id, so ("drills.hands.changes.cursor", "u1") gives
    /// "drills.hands.changes.cursor:u1"; a null or empty id returns the key unscoped.
    /// </summary>
    public static string ForUser(string key, string userId) =>
        string.IsNullOrEmpty(userId) ? key : key + ":" + userId;
}
