/*
 * Deletes the account for a session token and returns success or an ApiError.
 */
using Belrirel.Results;

namespace Belrirel.Ui.Features.Account;

public interface IAccountService
{
    Task<Result<ApiError>> DeleteAccountAsync(string sessionToken, CancellationToken cancellationToken = default);
}
