using Avalonia.Threading;
using Belrirel.Api.Contracts.Account.Claims;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Ui.Features.Paywall;
using Belrirel.Ui.Features.Shared.Services.Plans;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Opens the paywall and gates plan capabilities. Access is read from the account's plan (the API)
/// and the plan catalogue, the same way the plan badges read it; nothing here grants a plan. Every
/// Show returns true only when the paywall reports an upgrade.
/// </summary>
public sealed class PaywallService(
    IInteractionService interactionService,
    IPlanAccess planAccess,
    IAccountPlanService accountPlans,
    UserSessionManager userSessionManager,
    ILogger<PaywallService> logger)
{
    public Task<bool> ShowPaywall(PaywallReason reason, CancellationToken cancellationToken = default)
        => ShowPaywall(new PaywallRequest(reason), cancellationToken);

    public Task<bool> ShowPaywall(PaywallReason reason, PaywallLaunchMode mode, CancellationToken cancellationToken)
        => ShowPaywall(new PaywallRequest(reason, mode), cancellationToken);

    /// <summary>
    /// Presents the paywall for the request and waits for it to close. A cancelled token closes the
    /// paywall and throws OperationCanceledException.
    /// </summary>
    public async Task<bool> ShowPaywall(PaywallRequest request, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // The account's plan lets the paywall compare the refused capability with what the plans
        // offer; a launch without a capability needs none.
        var accountPlan = request.Capability is null
            ? null
            : (await accountPlans.GetAsync(cancellationToken)).PlanOrNull;

        var paywall = interactionService.CreateRequestMediator<PaywallViewModel>();
        paywall.StartNewSession(
            request.Reason,
            request.Mode,
            new PaywallLaunchContext(request.Capability, request.IsRefusal, null, accountPlan, request.RequiresLiftingOffer));
        paywall.TrackOpened();
        _ = paywall.LoadStripeSubscriptionPlans(cancellationToken);

        using var registration = cancellationToken.Register(
            () => Dispatcher.UIThread.Post(() => _ = paywall.TryCancel()));
        var upgraded = await interactionService.RequestAsync(paywall, DialogPlacements.FillOnSmall);
        cancellationToken.ThrowIfCancellationRequested();

        logger.LogInformation("Paywall for {Reason} closed, upgraded: {Upgraded}", request.Reason, upgraded);
        return upgraded;
    }

    /// <summary>
    /// The paywall for a capability the account lacks, without a server refusal behind it.
    /// </summary>
    public Task<bool> ShowCapabilityPaywallAsync(PaywallReason reason, string capability, CancellationToken cancellationToken)
        => ShowPaywall(new PaywallRequest(reason, Capability: capability), cancellationToken);

    /// <summary>
    /// True when the action may go ahead: the capability is not excluded from the account's plan, or
    /// the paywall it opens ends in an upgrade. Unknown access passes, as it earns no badge either;
    /// the server still refuses what the plan lacks.
    /// </summary>
    public async Task<bool> PassCapabilityGateAsync(PaywallReason reason, string capability, CancellationToken cancellationToken = default)
    {
        var read = await ReadCapabilityAsync(capability, cancellationToken);
        if (read.Access != CapabilityAccess.Excluded)
        {
            return true;
        }

        return await ShowCapabilityPaywallAsync(reason, capability, cancellationToken);
    }

    /// <summary>
    /// The capability's access from the account's own capability rows, falling back to the
    /// catalogue row of its plan. With no plan read (signed out, failed read, or no plans on this
    /// server) the access is Unknown and no account plan is carried.
    /// </summary>
    public async Task<CapabilityRead> ReadCapabilityAsync(string capability, CancellationToken cancellationToken)
    {
        var plan = (await accountPlans.GetAsync(cancellationToken)).PlanOrNull;
        if (plan is null)
        {
            return new CapabilityRead(CapabilityAccess.Unknown, null!);
        }

        var catalog = planAccess.Current.Catalog ?? await planAccess.GetCatalogAsync(cancellationToken);
        var current = PlanResolution.Resolve(
            plan.Plan.Key, BelrirelAppMetadata.GrantsAccess(plan.SubscriptionStatus), catalog, plan.Plan);
        var access = PlanCatalogPolicy.AccessOf(catalog!, current, capability, plan.Capabilities);

        return new CapabilityRead(access, plan);
    }

    /// <summary>
    /// The session token carries the plan as a claim, so right after an upgrade it can lag behind
    /// the plan the API reports. Refreshes the token when the keys differ; true once they agree.
    /// </summary>
    public async Task<bool> CatchUpLaggingTokenAsync(GetAccountPlanResponse plan, CancellationToken cancellationToken)
    {
        if (string.Equals(userSessionManager.GetPlanKey(), plan.Plan.Key, StringComparison.Ordinal))
        {
            return true;
        }

        var refreshed = await userSessionManager.RefreshToken();
        cancellationToken.ThrowIfCancellationRequested();

        return refreshed.IsSuccess
            && string.Equals(userSessionManager.GetPlanKey(), plan.Plan.Key, StringComparison.Ordinal);
    }
}
