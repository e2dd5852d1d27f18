namespace Belrirel.Api.Contracts.AppUpdates;

/// <summary>
/// Values are explicit, so a new shell kind needs a new number rather than a reused 0 to 2.
/// </summary>
public enum MobilePlatformType
{
    /// <summary>
    /// iOS / iPadOS native shells.
    /// </summary>
    Ios = 0,
    /// <summary>
    /// Android shells shipping through a store.
    /// </summary>
    Android = 1,
    /// <summary>
    /// Android shells sideloaded outside any store.
    /// </summary>
    AndroidSideLoaded = 2,
}
