/*
 * RunSetup reports through the startup reporter; updateUrl is optional.
 */
namespace Belrirel.Ui.Shared;

public interface ISetupManager
{
    Task<bool> RunSetup(IAppStartupReporter reporter, string? updateUrl = default);
}
