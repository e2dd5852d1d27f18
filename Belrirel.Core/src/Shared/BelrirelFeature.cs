/*
 * Names feature areas; Default, listed first, is the zero value unassigned fields hold.
 */
namespace Belrirel.Core.Shared
{
    public enum BelrirelFeature
    {
        Default,
        SimBrowser,
        CustomDrills,
        LeaderboardDrills,
        NodeNavigation,
        Trainer,
        DrillRunner,
        DrillTrainer,
        Report
    }
}
