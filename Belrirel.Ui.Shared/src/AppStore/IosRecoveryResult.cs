/*
 * Pairs a recovery outcome with an optional subscription-link error, which defaults to null.
 */
using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Ui.Shared.AppStore.Errors;

namespace Belrirel.Ui.Shared.AppStore;

public sealed record IosRecoveryResult(
    IosRecoveryOutcome Outcome,
    IosLinkSubscriptionError? Error = null );
