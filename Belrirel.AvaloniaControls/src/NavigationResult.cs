/*
 * Reports whether navigation happened, with an optional presentation task; Failed is one shared
 * instance.
 */
using System.Threading.Tasks;

namespace Belrirel.AvaloniaControls;

public record NavigationResult(bool HasNavigated, Task? PresentedTask)
{
    public static NavigationResult Success(Task presentedTask)
    {
        return new NavigationResult(true, presentedTask);
    }

    public static NavigationResult Success(ValueTask? presentedTask)
    {
        // A null argument still counts as success, just with no task.
        return Success(presentedTask?.AsTask());
    }

    public static readonly NavigationResult Failed = new (false, null);
}
