/*
 * Startup reporting: progress, fatal failure, completion, and a yes/no update question.
 */
namespace Belrirel.Ui.Shared;

public interface IAppStartupReporter
{
    void Progress(string message);
    void Fatal(string message);
    void Complete();
    Task<bool> AskForAutomaticUpdate(string message);
}
