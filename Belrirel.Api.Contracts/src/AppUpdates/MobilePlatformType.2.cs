/*
 * Mobile platform kinds, with sideloaded Android kept apart from Android.
 */
namespace Belrirel.Api.Contracts.AppUpdates;

public enum MobilePlatformType
{
    Ios = 0,
    Android = 1,
    AndroidSideLoaded = 2,
}
