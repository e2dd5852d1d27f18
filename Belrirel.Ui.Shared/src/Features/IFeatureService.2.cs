/*
 * Gives access to platform-dependent services: sound, Stripe payments, app updates, local database
 * updates, and iOS and Android payments. Each service has a Get form and a TryGet form, whose
 * nullable return lets callers handle a service that is not available.
 */
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.Setup;
using Belrirel.Ui.Shared.StripePayments;

namespace Belrirel.Ui.Shared.Features;

public interface IFeatureService
{
    public ISoundPlayer GetSoundPlayer();

    public ISoundPlayer? TryGetSoundPlayer();

    public IStripePaymentsService GetStripePaymentsService();

    public IStripePaymentsService? TryGetStripePaymentsService();

    IAppUpdateService GetAppUpdateService();

    IAppUpdateService? TryGetAppUpdateService();

    ILocalDatabaseUpdateService GetLocalDatabaseUpdateService();

    ILocalDatabaseUpdateService? TryGetLocalDatabaseUpdateService();

    IIosPaymentService GetIosPaymentService();

    IIosPaymentService? TryGetIosPaymentService();

    IAndroidPaymentService GetAndroidPaymentService();

    IAndroidPaymentService? TryGetAndroidPaymentService();
}
