namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// Result of recovering an unfinished App Store purchase. LinkFailed leaves it in place for a
/// later retry.
/// </summary>
public enum IosRecoveryOutcome
{
    /// <summary>Nothing unfinished to link.</summary>
    NothingToLink,
    /// <summary>A purchase was recovered but the user is not signed in.</summary>
    NoAccount,
    /// <summary>The purchase was linked.</summary>
    Linked,
    /// <summary>Ownership conflict — someone else owns this subscription.</summary>
    LinkRejectedFinal,
    /// <summary>Offline or server error — retrying could succeed.</summary>
    LinkFailed,
}
