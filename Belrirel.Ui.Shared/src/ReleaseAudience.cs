/*
 * Release channels a build can target, from Stable to Local.
 */
namespace Belrirel.Ui.Shared;

public enum ReleaseAudience
{
    Stable,
    Insiders,
    Qa,
    Dev,
    Preview,
    Local
}
