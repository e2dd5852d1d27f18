/*
 * Declares two visual appearance choices: a default look and a success look.
 */
namespace Belrirel.AvaloniaControls;

public enum Appearance
{
    Default,
    Success
}
