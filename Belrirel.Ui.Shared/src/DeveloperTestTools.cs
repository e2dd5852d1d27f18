/*
 * Reports whether developer test tools may be shown for this build and backend.
 */
namespace Belrirel.Ui.Shared;

public static class DeveloperTestTools
{
    /// <summary>
    /// A Production API target turns this off even when developer login is enabled.
    /// </summary>
    public static bool IsEnabled
        => GlobalValues.EnableDeveloperLogin &&
           GlobalValues.CurrentApiEnvironment is not UserConfiguration.Configs.ApiEnvironment.Production;
}
