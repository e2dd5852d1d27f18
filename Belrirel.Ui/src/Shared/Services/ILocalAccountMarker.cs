namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Device-local marker recording which signed-in account last synced, so the next launch can
/// detect that a different account signed in and clear the previous account's cached data. Kept
/// out of the per-user database (read before any per-user database opens) and out of the account
/// snapshot file (writes there would wipe the refresh token).
/// </summary>
public interface ILocalAccountMarker
{
	/// <summary>
	/// Returns string, not string?, so an absent marker has to come back as a non-null value.
	/// </summary>
	Task<string> GetAsync(CancellationToken ct = default);

	Task SetAsync(string userId, CancellationToken ct = default);
}
