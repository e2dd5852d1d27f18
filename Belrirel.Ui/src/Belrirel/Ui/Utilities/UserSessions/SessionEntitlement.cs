using Belrirel.Api.Contracts.Account.Claims;
using Belrirel.Api.Contracts.Account.Models;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// The signed-in user's plan key, subscription status and subscription source, read together
/// from the session claims.
/// </summary>
public sealed record SessionEntitlement(string PlanKey, SubscriptionStatus Status, SubscriptionSource Source)
{
	public bool GrantsAccess => BelrirelAppMetadata.GrantsAccess(Status);
}
