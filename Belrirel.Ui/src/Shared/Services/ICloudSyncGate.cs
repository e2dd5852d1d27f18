namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Gates whether each cloud sync collection may transfer right now, per direction. A collection
/// split by origin (local hands upload but never download) answers each direction independently.
/// The status-driven sync engine consults the gate instead of reading the account snapshot
/// directly so it stays unit-testable without standing up the account session.
/// </summary>
public interface ICloudSyncGate
{
	/// <summary>
	/// The answers are synchronous bools, so the gate answers from state it already holds, with no
	/// awaited I/O.
	/// </summary>
	bool CanUpload(CloudSyncFeature feature);

	bool CanDownload(CloudSyncFeature feature);
}
