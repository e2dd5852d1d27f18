/*
 * Lets CustomDrillsViewModel be created with no arguments by resolving each base-constructor
 * dependency from the CommunityToolkit default service locator instead of taking them as
 * parameters. The resulting object is configured exactly like one built through normal injection,
 * but only after Ioc.Default has been set up.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Drills.CustomDrills
{
    public class DesignCustomDrillsViewModel : CustomDrillsViewModel
    {
        /// <summary>
        /// GetRequiredService throws if a type is not registered, so every one of these twelve
        /// services must be registered before this constructor runs; the lifetime of each resolved
        /// instance follows its registration.
        /// </summary>
        public DesignCustomDrillsViewModel() : base(
            Ioc.Default.GetRequiredService<IMessenger>(),
            Ioc.Default.GetRequiredService<IInteractionService>(),
            Ioc.Default.GetRequiredService<ISimManagerFactory>(),
            Ioc.Default.GetRequiredService<FlopFilterViewModel>(),
            Ioc.Default.GetRequiredService<IDbContextFactory<LocalDbContext>>(),
            Ioc.Default.GetRequiredService<PaywallService>(),
            Ioc.Default.GetRequiredService<UserSessionManager>(),
            Ioc.Default.GetRequiredService<IAnalyticsReporter>(),
            Ioc.Default.GetRequiredService<PreflopNodeNavigationTreeCache>(),
            Ioc.Default.GetRequiredService<IDrillConfigurationSyncService>(),
            Ioc.Default.GetRequiredService<ILogger<CustomDrillsViewModel>>(),
            Ioc.Default.GetRequiredService<ILoggerFactory>())
        {
        }
    }
}
