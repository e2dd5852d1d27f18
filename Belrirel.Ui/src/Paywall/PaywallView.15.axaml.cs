/*
 * Supplies a data template that shows PaywallViewModel data as paywall content.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    private static IDataTemplate CreatePaywallTemplate()
    {
        // Both lambda arguments are ignored, so content never reads the bound item.
        return new FuncDataTemplate<PaywallViewModel>((_, _) => BuildPaywallContent());
    }
}
