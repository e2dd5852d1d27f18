/*
 * Suffix style for sizes: percent, multiplier or geometric, in declaration order.
 */
namespace Belrirel.Ui.Shared.UserConfiguration.Options;

public enum SizeSuffix
{
    Percent,

    Multiplier,

    Geometric
}
