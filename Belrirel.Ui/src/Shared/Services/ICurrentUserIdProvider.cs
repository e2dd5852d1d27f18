namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// The id of the signed-in account, empty when no one is signed in. Scopes the per-user local
/// drill-history cache and resets it when the account changes.
/// </summary>
public interface ICurrentUserIdProvider
{
	/// <summary>
	/// The signed-in account id, or string.Empty when signed out.
	/// </summary>
	string UserId { get; }
}
