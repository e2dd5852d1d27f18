using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// Chip control from PriteVex theme.
/// </summary>
public class Chip : TemplatedControl;
