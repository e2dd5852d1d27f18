/*
 * Hands out six platform services, each in two forms: a Get method and a TryGet method with a
 * nullable result. The services cover sound, Stripe payments, app update, local database update,
 * and iOS and Android payments.
 */
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.Setup;
using Belrirel.Ui.Shared.StripePayments;

namespace Belrirel.Ui.Shared.Features;

public interface IFeatureService
{
    /// <summary>
    /// Get returns a non-nullable type; TryGet returns a nullable one, which callers must check.
    /// </summary>
    ISoundPlayer GetSoundPlayer();
    ISoundPlayer? TryGetSoundPlayer();

    IStripePaymentsService GetStripePaymentsService();
    IStripePaymentsService? TryGetStripePaymentsService();

    IAppUpdateService GetAppUpdateService();
    IAppUpdateService? TryGetAppUpdateService();

    ILocalDatabaseUpdateService GetLocalDatabaseUpdateService();
    ILocalDatabaseUpdateService? TryGetLocalDatabaseUpdateService();

    IIosPaymentService GetIosPaymentService();
    IIosPaymentService? TryGetIosPaymentService();

    IAndroidPaymentService GetAndroidPaymentService();
    IAndroidPaymentService? TryGetAndroidPaymentService();
}
