/*
 * Declares callbacks for progress text, fatal errors, completion, and an asynchronous yes/no
 * prompt.
 */
using System.Threading.Tasks;

namespace Belrirel.Ui.Shared;

public interface ISetupReporter
{
    void Progress(string message);
    void Fatal(string message);
    void Complete();
    Task<bool> AskForAutomaticUpdate(string message);
}
