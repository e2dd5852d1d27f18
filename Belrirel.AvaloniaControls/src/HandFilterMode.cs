/*
 * Chooses whether hand filters are joined with And or with Or.
 */
namespace Belrirel.AvaloniaControls;

public enum HandFilterMode
{
    And,
    Or
}
