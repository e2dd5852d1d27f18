using Belrirel.Api.Contracts.Account.Plans;

namespace Belrirel.Ui.Features.Shared.Services.Plans;

/// <summary>
/// Reads the account's plan and its capability usage.
/// </summary>
public interface IAccountPlanService
{
    /// <summary>
    /// Reads the account's plan and its capability usage. Nothing is signed
    /// in or out and the saved session is never changed.
    /// </summary>
    Task<AccountPlanResult> GetAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Reads the plan again at the fixed interval until <paramref name="settled"/>
    /// accepts it, or until the timeout passes. <c>null</c> comes back when the
    /// wait ended without the change appearing, or when the deployment has no
    /// plan capability.
    /// </summary>
    Task<GetAccountPlanResponse?> WaitForAsync(Func<GetAccountPlanResponse, bool> settled, CancellationToken cancellationToken);
}
