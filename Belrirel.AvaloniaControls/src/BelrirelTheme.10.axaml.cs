/*
 * Defines an Avalonia style collection subclass that adds no members of its own.
 */
namespace Belrirel.AvaloniaControls;

public class BelrirelTheme : Avalonia.Styling.Styles
{
}
