/*
 * Supplies a login view model that needs no constructor arguments, resolving each LoginViewModel
 * dependency from the CommunityToolkit default Ioc container.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Features.UserLogin.Services;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Features;
using Belrirel.Ui.Shared.Launcher;

namespace Belrirel.Ui.Features.UserLogin;

/// <summary>
/// Every GetRequiredService call runs when an instance is constructed, so Ioc.Default must already
/// be configured with all nine services, or construction throws instead of yielding a partly built
/// view model.
/// </summary>
public class DesignLoginViewModel() : LoginViewModel(
    Ioc.Default.GetRequiredService<ILoginService>(),
    Ioc.Default.GetRequiredService<ILogger<LoginViewModel>>(),
    Ioc.Default.GetRequiredService<IInteractionService>(),
    Ioc.Default.GetRequiredService<ILauncherService>(),
    Ioc.Default.GetRequiredService<IFeatureService>(),
    Ioc.Default.GetRequiredService<UserSessionManager>(),
    Ioc.Default.GetRequiredService<IAnalyticsReporter>(),
    Ioc.Default.GetRequiredService<ClientSettingsService>(),
    Ioc.Default.GetRequiredService<ImageLoader>());
