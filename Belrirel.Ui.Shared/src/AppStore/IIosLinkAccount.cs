namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// Provides the account identity and credentials used to link an App Store subscription.
/// </summary>
public interface IIosLinkAccount
{
    /// <summary>
    /// The signed-in user's id, or null when nobody is signed in.
    /// </summary>
    string? CurrentUserId { get; }

    /// <summary>
    /// Gets the credentials used to link the subscription.
    /// </summary>
    System.Threading.Tasks.Task<IosLinkCredentials> GetCredentialsAsync(System.Threading.CancellationToken token);

    /// <summary>
    /// Starts a session refresh in the background.
    /// </summary>
    void RefreshSessionInBackground();
}
