using Avalonia.Controls;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
}
