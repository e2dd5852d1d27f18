/*
 * Builds a DrillTableViewModel with no constructor arguments by taking every dependency from the
 * shared Ioc.Default container. It then sets LastActionResult to fixed literal values, so each
 * instance starts with the same filled-in result. The container must be configured before the
 * parameterless constructor runs.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.AvaloniaTheme.ViewModels.CardControl;
using Belrirel.AvaloniaControls.Models;
using Belrirel.AvaloniaControls.Services;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Drills;

public class DesignDrillTableViewModel : DrillTableViewModel
{
    /// <summary>
    /// GetRequiredService throws if a type is not registered, so all thirteen services must be in
    /// Ioc.Default before construction.
    /// </summary>
    public DesignDrillTableViewModel()
        : base(
            Ioc.Default.GetRequiredService<DrillGameFactory>(),
            Ioc.Default.GetRequiredService<ISoundPlayer>(),
            Ioc.Default.GetRequiredService<IInteractionService>(),
            Ioc.Default.GetRequiredService<IMessenger>(),
            Ioc.Default.GetRequiredService<AvatarService>(),
            Ioc.Default.GetRequiredService<UserSessionManager>(),
            Ioc.Default.GetRequiredService<ICloudDrillService>(),
            Ioc.Default.GetRequiredService<ILogger<DrillTableViewModel>>(),
            Ioc.Default.GetRequiredService<IDbContextFactory<LocalDbContext>>(),
            Ioc.Default.GetRequiredService<PaywallService>(),
            Ioc.Default.GetRequiredService<IAnalyticsReporter>(),
            Ioc.Default.GetRequiredService<IActivityDurationTracker>(),
            Ioc.Default.GetRequiredService<IDrillHistorySyncService>())
    {
        // This runs after the base constructor, so these literals, including
        // DecisionRating.Medium, replace any LastActionResult set there.
        LastActionResult = new LastActionResult(
            "Bet 2.25",
            "#FF3D3BD1",
            0.01M,
            "Bet 5.5",
            "#FF5658F5",
            0.2M,
            5,
            0.01M,
            DecisionRating.Medium);
    }
}
