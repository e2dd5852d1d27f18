namespace Belrirel.Core.Shared;

public enum BelrirelFeature
{
    Default, // Used to signify that we aren't using a feature, setting days should be unlimited.
    SimBrowser,
    CustomDrills, // Also used for Study Tool, Storage, Everything Range Script Tool, Inverted Range Script Tool, Bunched Range Script Tool
    LeaderboardDrills,
    NodeNavigation,
}
