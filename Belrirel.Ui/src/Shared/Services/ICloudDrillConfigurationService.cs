using System;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.Drills;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sync;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Shared.Services;

/// <summary>
/// Client for the custom drill configuration cloud endpoints: change-sync, single fetch,
/// create, update and delete. Mirrors ICloudSimService's convention of expressing every
/// outcome, including unauthenticated access, through Result<TValue, ApiError>.
/// </summary>
public interface ICloudDrillConfigurationService
{
	/// <summary>
	/// Neither cursor nor pageSize has a default. Results come in ChangesPage, the same shape as
	/// the hand-history changes feed.
	/// </summary>
	Task<Result<ChangesPage<DrillConfigurationDto>, ApiError>> GetConfigurationChangesAsync(
		string cursor,
		int pageSize,
		CancellationToken ct = default);

	Task<Result<DrillConfigurationDto, ApiError>> GetDrillConfigurationAsync(
		Guid configurationId,
		CancellationToken ct = default);

	Task<Result<CreateDrillConfigurationResponse, ApiError>> CreateDrillConfigurationAsync(
		CreateDrillConfigurationRequest request,
		CancellationToken ct = default);

	/// <summary>
	/// The configuration id is passed apart from the request body.
	/// </summary>
	Task<Result<UpdateDrillConfigurationResponse, ApiError>> UpdateDrillConfigurationAsync(
		Guid configurationId,
		UpdateDrillConfigurationRequest request,
		CancellationToken ct = default);

	/// <summary>
	/// A successful delete carries no value, only the absence of an ApiError.
	/// </summary>
	Task<Result<ApiError>> DeleteDrillConfigurationAsync(
		Guid configurationId,
		CancellationToken ct = default);
}
