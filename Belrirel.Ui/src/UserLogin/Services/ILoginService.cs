/*
 * Declares sign-in with email and password, Google, Apple or anonymously, each reporting failure
 * as a LoginError result.
 */
using Belrirel.Ui.Features.UserLogin.Models;
using Belrirel.Results;

namespace Belrirel.Ui.Features.UserLogin.Services;

public interface ILoginService
{
    Task<Result<LoginError>> SignInWithSolvovanAsync(string email, string password);
    /// <summary>
    /// Only the Google and Apple sign-ins take a timeout and a cancellation token.
    /// </summary>
    Task<Result<LoginError>> SignInWithGoogleAsync(TimeSpan timeout, CancellationToken cancellationToken = default);
    Task<Result<LoginError>> SignInWithAppleAsync(TimeSpan timeout, CancellationToken cancellationToken = default);
    Task<Result<LoginError>> SignInAnonymouslyAsync();
}
