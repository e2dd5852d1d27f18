/*
 * Declares a class with no members that implements no storage interface.
 */
namespace Belrirel.Ui.Shared.UserConfiguration;

public class CloudSettingsStorage
{
}
