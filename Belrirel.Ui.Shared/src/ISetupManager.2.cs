/*
 * Runs app setup with a startup reporter and an optional update URL, returning a bool.
 */
namespace Belrirel.Ui.Shared;

public interface ISetupManager
{
    Task<bool> RunSetup(IAppStartupReporter reporter, string? updateUrl = null);
}
