using System;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.UserLogin;

/// <summary>
/// Helper to trigger native platform authentication (Apple Sign In, Google Sign In).
/// Uses platform-specific implementations injected at app startup.
/// </summary>
public static class NativeAuthHelper
{
    public static event EventHandler<NativeAuthRequest>? AppleSignInRequested;
    public static event EventHandler<NativeAuthRequest>? GoogleSignInRequested;

    public static bool IsAppleSignInAvailable { get; set; }
    public static bool IsGoogleSignInAvailable { get; set; }

    public static async Task<NativeAuthResult?> SignInWithAppleAsync()
    {
        // Returns null rather than a failed result when platform code has not marked the provider
        // available.
        if (!IsAppleSignInAvailable) return null;

        var tcs = new TaskCompletionSource<NativeAuthResult?>();
        var request = new NativeAuthRequest(tcs);
        // The awaited task completes only when a subscribed handler sets a result on
        // request.CompletionSource, so a handler must always complete it, even on failure or
        // cancellation.
        AppleSignInRequested?.Invoke(null, request);
        return await tcs.Task;
    }

    public static async Task<NativeAuthResult?> SignInWithGoogleAsync()
    {
        if (!IsGoogleSignInAvailable) return null;

        var tcs = new TaskCompletionSource<NativeAuthResult?>();
        var request = new NativeAuthRequest(tcs);
        GoogleSignInRequested?.Invoke(null, request);
        return await tcs.Task;
    }
}

/// <summary>
/// Lets the platform handler finish the awaiting sign-in call with a result or null.
/// </summary>
public class NativeAuthRequest : EventArgs
{
    public TaskCompletionSource<NativeAuthResult?> CompletionSource { get; }
    public NativeAuthRequest(TaskCompletionSource<NativeAuthResult?> completionSource) => CompletionSource = completionSource;
}

/// <summary>
/// Result from a native auth flow. Contains the ID token and optional display info.
/// </summary>
public record NativeAuthResult(
    string? IdToken,
    string? AccessToken,
    string? RefreshToken,
    string? Email,
    string? DisplayName,
    bool IsSuccess,
    string? ErrorMessage,
    bool WasCancelled = false);
