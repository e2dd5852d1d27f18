/*
 * Ensures local storage exists and returns a bool outcome.
 */
namespace Belrirel.Ui.Shared;

public interface ILocalStorageInitializer
{
    bool EnsureStorageExists();
}
