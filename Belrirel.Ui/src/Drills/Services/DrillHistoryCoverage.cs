using System.Globalization;

namespace Belrirel.Ui.Features.Drills.Services;

/// <summary>
/// How much of the user's drill hand history this device holds.
/// </summary>
/// <param name="IsMirroring">The device mirrors the server's hands (downloads are on).</param>
/// <param name="HasCaughtUp">A pull has walked the server's feed to its end.</param>
/// <param name="SyncedThrough">The feed's watermark recorded with the last completed walk.</param>
/// <param name="HoldsAllHands">No local hands were trimmed to fit the store.</param>
public sealed record DrillHistoryCoverage(bool IsMirroring, bool HasCaughtUp, DateTime? SyncedThrough, bool HoldsAllHands)
{
    public static readonly DrillHistoryCoverage NotMirrored = new(false, false, null, true);

    /// <summary>
    /// Complete once the feed has been walked to its end and nothing was trimmed since.
    /// </summary>
    public bool IsComplete => IsMirroring && HasCaughtUp && HoldsAllHands;

    /// <summary>
    /// Builds the coverage from the stored caught-up marker and the round-trip ("O") watermark.
    /// </summary>
    public static DrillHistoryCoverage FromStoredState(bool hasCaughtUp, string? syncedThrough, bool hasLocalCreatedHand)
    {
        DateTime? watermark = DateTime.TryParse(syncedThrough, CultureInfo.InvariantCulture,
            DateTimeStyles.RoundtripKind, out var parsed)
            ? parsed
            : null;
        return new DrillHistoryCoverage(true, hasCaughtUp, watermark, hasLocalCreatedHand);
    }
}
