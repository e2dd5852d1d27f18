/*
 * LaunchUriAsync takes a URI and returns a bool outcome.
 */
namespace Belrirel.Ui.Shared.Launcher;

public interface ILauncherService
{
    Task<bool> LaunchUriAsync(Uri uri);
}
