/*
 * Updates the app, reporting through the startup reporter; url is optional.
 */
namespace Belrirel.Ui.Shared;

public interface IAppUpdateService
{
    Task<bool> UpdateApp(IAppStartupReporter reporter, string? url = null);
}
