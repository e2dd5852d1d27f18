/*
 * UpdateApp reports through the startup reporter; url is optional and defaults to null.
 */
namespace Belrirel.Ui.Shared;

public interface IAppUpdateService
{
    Task<bool> UpdateApp(IAppStartupReporter reporter, string? url = default);
}
