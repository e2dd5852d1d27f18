/*
 * Receives startup progress, fatal errors and completion, and asks about automatic updates.
 */
namespace Belrirel.Ui.Shared;

public interface IAppStartupReporter
{
    void Progress(string message);

    void Fatal(string message);

    void Complete();

    Task<bool> AskForAutomaticUpdate(string message);
}
