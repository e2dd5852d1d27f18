using Avalonia.Controls;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// A specialized <see cref="Button"/> control that displays an icon.
/// </summary>
public class IconButton : Button
{
}
