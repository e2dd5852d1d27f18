using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.Paywall;

namespace Belrirel.Ui.Features.Paywall
{
    public partial class PaywallView : UserControl
    {
    }
}
