/*
 * Builds a settings view model that needs no constructor arguments. It subclasses
 * SettingsViewModel and passes every base constructor parameter by resolving it from the
 * CommunityToolkit default service provider. It adds no members of its own, so all of its behavior
 * is the base class's. Its only requirement is that each listed service is registered before an
 * instance is created.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Features.Account;
using Belrirel.Ui.Features.Drills.Services;
using Belrirel.Ui.Features.Paywall;
using Belrirel.Ui.Features.Shared.Services;
using Belrirel.Ui.Features.Shared.Services.Plans;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Features;
using Belrirel.Ui.Shared.Launcher;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Settings;

public class DesignSettingsViewModel : SettingsViewModel
{
    /// <summary>
    /// GetRequiredService throws if a service is missing, so one unregistered type makes
    /// construction fail. The argument order must match the base constructor's parameter list.
    /// </summary>
    public DesignSettingsViewModel()
        : base(Ioc.Default.GetRequiredService<UserSessionManager>(), Ioc.Default.GetRequiredService<ImageLoader>(),
            Ioc.Default.GetRequiredService<IInteractionService>(),
            Ioc.Default.GetRequiredService<ILauncherService>(), Ioc.Default.GetRequiredService<PaywallService>(),
            Ioc.Default.GetRequiredService<IFeatureService>(),
            Ioc.Default.GetRequiredService<IDrillHistorySeedService>(),
            Ioc.Default.GetRequiredService<ICloudSimService>(), Ioc.Default.GetRequiredService<IMessenger>(),
            Ioc.Default.GetRequiredService<ILogger<SettingsViewModel>>(),
            Ioc.Default.GetRequiredService<ISalesApiClient>(),
            Ioc.Default.GetRequiredService<IPlanAccess>(),
            Ioc.Default.GetRequiredService<TimeProvider>(),
            Ioc.Default.GetRequiredService<IAccountDeletionFlow>(),
            Ioc.Default.GetRequiredService<IAccountPlanService>(),
            Ioc.Default.GetRequiredService<SubscriptionMutationCoordinator>(),
            Ioc.Default.GetRequiredService<FeatureFlagService>())
    {
    }
}
