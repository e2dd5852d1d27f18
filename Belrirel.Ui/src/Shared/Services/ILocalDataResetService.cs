namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Keeps device-local cached data from leaking across accounts: when a different account signs in
/// than the one whose data is on disk, the previous account's local drill history and sync/feature
/// local settings are cleared. Data just synced from the cloud is unaffected.
/// </summary>
public interface ILocalDataResetService
{
	/// <summary>
	/// Cancellable, with a bool result alongside the clearing it performs.
	/// </summary>
	Task<bool> ResetIfAccountChangedAsync(CancellationToken ct = default);
}
