/*
 * Builds a centered month selector in code, binding its Transporter and month properties to named
 * elements and the data context.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecHomeView : UserControl
{
    private Control BuildMonthSelector()
    {
        var selector = new TeltetecMonthSelector
        {
            MinWidth = 250.0,
            HorizontalAlignment = HorizontalAlignment.Center,
        };

        // A binding with ElementName and no Path yields the named element itself, so Large and
        // Medium both receive the full host control.
        selector.Bind(Transporter.LargeProperty, new Binding { ElementName = "fullTeltetecMonthSelectorHost" });
        selector.Bind(Transporter.MediumProperty, new Binding { ElementName = "fullTeltetecMonthSelectorHost" });
        // TypeResolver supplies the ResponsiveSizing type so the attached-property path on root
        // resolves.
        selector.Bind(Transporter.SizeProperty, new Binding
        {
            ElementName = "root",
            Path = "(ResponsiveSizing.Size)",
            TypeResolver = (_, _) => typeof(ResponsiveSizing),
        });
        selector.Bind(Transporter.SmallProperty, new Binding { ElementName = "smallTeltetecMonthSelectorHost" });
        // These bind to AvailableMonths and SelectedMonth on the inherited data context.
        selector.Bind(TeltetecMonthSelector.AvailableMonthsProperty, new Binding("AvailableMonths"));
        selector.Bind(TeltetecMonthSelector.SelectedMonthProperty, new Binding("SelectedMonth"));

        return selector;
    }
}
