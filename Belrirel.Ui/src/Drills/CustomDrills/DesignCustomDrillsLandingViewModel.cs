/*
 * Builds the landing view model without constructor arguments by resolving each of its nine
 * dependencies from the default Ioc container. The container must already have every one of these
 * services registered before this type is created. GetRequiredService throws instead of passing
 * null when a service is missing.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Core.Sims.Interfaces;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Drills.CustomDrills
{
    /// <summary>
    /// Adds no members of its own, so it behaves exactly like the base view model.
    /// </summary>
    public class DesignCustomDrillsLandingViewModel : CustomDrillsLandingViewModel
    {
        /// <summary>
        /// The services are resolved in the order the base constructor lists its parameters. Any
        /// registration failure surfaces here, at construction time.
        /// </summary>
        public DesignCustomDrillsLandingViewModel()
            : base(Ioc.Default.GetRequiredService<IMessenger>(),
                Ioc.Default.GetRequiredService<IInteractionService>(),
                Ioc.Default.GetRequiredService<ISimManagerFactory>(),
                Ioc.Default.GetRequiredService<IDbContextFactory<LocalDbContext>>(),
                Ioc.Default.GetRequiredService<IDrillConfigurationSyncService>(),
                Ioc.Default.GetRequiredService<PaywallService>(),
                Ioc.Default.GetRequiredService<UserSessionManager>(),
                Ioc.Default.GetRequiredService<IAnalyticsReporter>(),
                Ioc.Default.GetRequiredService<ILogger<CustomDrillsLandingViewModel>>())
        {
        }
    }
}
