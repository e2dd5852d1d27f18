/*
 * Fetches the free usage limits from the API and returns a Result that carries an ApiError on
 * failure.
 */
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Api.Contracts.UsageLimits;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Shared.Services;

public interface IUsageLimitsService
{
	Task<Result<GetFreeUsageLimitsResponse, ApiError>> GetFreeUsageLimits(CancellationToken cancellationToken = default);
}
