using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Define a theme.
/// </summary>
public partial class BelrirelTheme : Styles
{
}
