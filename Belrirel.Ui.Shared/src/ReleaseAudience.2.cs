/*
 * Six release audiences; Stable is value 0 and thus the default.
 */
namespace Belrirel.Ui.Shared;

public enum ReleaseAudience
{
    Stable,
    Insiders,
    Qa,
    Dev,
    Preview,
    Local,
}
