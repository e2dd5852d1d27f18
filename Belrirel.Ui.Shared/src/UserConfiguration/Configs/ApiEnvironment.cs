/*
 * Chooses which API environment to target: production, staging or local.
 */
namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public enum ApiEnvironment
{
    Production,

    Staging,

    Local
}
