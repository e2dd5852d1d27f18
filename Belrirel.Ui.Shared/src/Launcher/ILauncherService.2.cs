namespace Belrirel.Ui.Shared.Launcher;

/// <summary>
/// Service for launching URIs and files using the platform's default application.
/// </summary>
public interface ILauncherService
{
    /// <summary>
    /// Launches the specified URI (URL or file path) using the platform's default application.
    /// </summary>
    /// <param name="uri">The URI to launch.</param>
    /// <returns>True if launch was initiated successfully; otherwise false.</returns>
    Task<bool> LaunchUriAsync(Uri uri);
}
