/*
 * Declares a single parameterless Invalidate operation that implementing caches expose.
 */
namespace Belrirel.Ui.Utilities;

public interface IInvalidatableCache
{
    void Invalidate();
}
