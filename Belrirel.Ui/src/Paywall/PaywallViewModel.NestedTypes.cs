using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Platform;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Shared.AppStore;
using Belrirel.Ui.Shared.AppStore.Errors;
using Belrirel.Ui.Shared.AppStore.Models;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Shared.PlayStore;
using Belrirel.Ui.Shared.PlayStore.Models;
using Belrirel.Ui.Shared.StripePayments;
using Belrirel.Ui.Shared.StripePayments.Models;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using Belrirel.Api.Contracts.StripePayments;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallViewModel : RequestViewModelBase<bool> {

    // MARK: - Nested Types

    /// <summary>
    /// Outcome of one store purchase attempt that the paywall can act on.
    /// </summary>
    private sealed class StorePurchaseAttempt {
        /// <summary>
        /// Defaults to false, so an attempt that is never marked as accepted, including one that
        /// fails or returns early, counts as not accepted. Whether the purchase went through is
        /// read from this flag alone. ActivatedNotice only names the plan that was unlocked when it
        /// differs from the tapped one.
        /// </summary>
        public bool StoreAccepted { get; set; }

        /// <summary>
        /// Non-null when the purchase resolved to a different plan than the one tapped – the carousel
        /// slid the customer to the superset, so the result banner names the unlocked plan and the
        /// tapped one separately.
        /// </summary>
        public string? ActivatedNotice { get; set; }
    }

    /// <summary>
    /// A sale-window purchase that could not be attributed to a listed store offer or live server promotion.
    /// </summary>
    private readonly record struct UnlistedSaleOffer(
        string ProductId,
        PromotionDisplayModel? Promotion,
        string OfferId);

    /// <summary>
    /// The feature that drove the paywall open – the product behind a marketing slide, or the gated action
    /// that tripped the capability check (Personal AI, shared decks, …).
    /// </summary>
    private sealed record SlideGate(string Capability, string FeatureName);
}
