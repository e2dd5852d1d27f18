using Avalonia;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Style resources for Belrirel's library-specific controls.
/// </summary>
public partial class IxbeToTheme : Styles
{
}
