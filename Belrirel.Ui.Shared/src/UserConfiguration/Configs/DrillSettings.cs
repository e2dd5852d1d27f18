/*
 * Observable drill preferences: the pace, whether to pause after hands, whether villain cards are
 * revealed, and the last leaderboard library and last custom drill played. The last two stay null
 * until set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Ui.Data.Models.Drills;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class DrillSettings : ObservableObject
{
    [ObservableProperty] public partial DrillPace DrillPace { get; set; } = DrillPace.Relaxed;
    [ObservableProperty] public partial bool PauseAfterHands { get; set; }
    [ObservableProperty] public partial bool RevealVillainCards { get; set; } = true;
    [ObservableProperty] public partial Guid? PreviousLeaderboardSimLibraryId { get; set; }
    [ObservableProperty] public partial DrillConfiguration? LastDrillConfigurationPlayed { get; set; }
}
