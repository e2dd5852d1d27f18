/*
 * Makes sure local storage exists and returns a bool result.
 */
namespace Belrirel.Ui.Shared;

public interface ILocalStorageInitializer
{
    bool EnsureStorageExists();
}
