using Avalonia;
using Avalonia.Markup.Xaml;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Avalonia.Styling.Styles
{
}
