/*
 * Hands out platform services from the dependency injection container, with two accessors for each
 * service. Get uses GetRequiredService and throws when the service is not registered. TryGet uses
 * GetService and returns null instead. Code that may run on a platform without a given service
 * must use TryGet and check for null.
 */
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.Features;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.Setup;
using Belrirel.Ui.Shared.StripePayments;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Gives the platform services that this platform registered (the desktop hands its own in
/// through App's configurePlatformServices); TryGet returns null for one it did not.
/// </summary>
public sealed class FeatureService(IServiceProvider serviceProvider) : IFeatureService
{
    /// <summary>
    /// Nothing is cached here. Each call asks the container, so the lifetime of the returned
    /// instance is whatever its registration sets.
    /// </summary>
    public ISoundPlayer GetSoundPlayer() => serviceProvider.GetRequiredService<ISoundPlayer>();
    public ISoundPlayer? TryGetSoundPlayer() => serviceProvider.GetService<ISoundPlayer>();

    public IStripePaymentsService GetStripePaymentsService() => serviceProvider.GetRequiredService<IStripePaymentsService>();
    public IStripePaymentsService? TryGetStripePaymentsService() => serviceProvider.GetService<IStripePaymentsService>();

    public IAppUpdateService GetAppUpdateService() => serviceProvider.GetRequiredService<IAppUpdateService>();
    public IAppUpdateService? TryGetAppUpdateService() => serviceProvider.GetService<IAppUpdateService>();

    public ILocalDatabaseUpdateService GetLocalDatabaseUpdateService() => serviceProvider.GetRequiredService<ILocalDatabaseUpdateService>();
    public ILocalDatabaseUpdateService? TryGetLocalDatabaseUpdateService() => serviceProvider.GetService<ILocalDatabaseUpdateService>();

    public IIosPaymentService GetIosPaymentService() => serviceProvider.GetRequiredService<IIosPaymentService>();
    public IIosPaymentService? TryGetIosPaymentService() => serviceProvider.GetService<IIosPaymentService>();

    public IAndroidPaymentService GetAndroidPaymentService() => serviceProvider.GetRequiredService<IAndroidPaymentService>();
    public IAndroidPaymentService? TryGetAndroidPaymentService() => serviceProvider.GetService<IAndroidPaymentService>();
}
