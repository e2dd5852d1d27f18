using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
}
