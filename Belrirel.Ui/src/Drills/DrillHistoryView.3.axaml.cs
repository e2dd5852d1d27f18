/*
 * Builds one hand row: a Border that handles taps and holds a summary gate and a detail gate,
 * whose visibility follows IsDetailView on the DataContext of the element named root. The summary
 * shows when the flag is false, and the detail shows when it is true.
 */
using System;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Belrirel.AvaloniaControls;
namespace Belrirel.Ui.Features.Drills;

public partial class DrillHistoryView : UserControl {
    private Border BuildHandRow() {
        var row = new Border();
        row.Classes.Add("hand-row");
        // Direct plus Bubble lets OnHandRowTapped run for taps on the border itself and on
        // anything inside it.
        row.AddHandler(InputElement.TappedEvent, OnHandRowTapped, RoutingStrategies.Direct | RoutingStrategies.Bubble);

        var outerPanel = new StackPanel();
        row.Child = outerPanel;

        var innerPanel = new StackPanel();
        outerPanel.Children.Add(innerPanel);

        var summaryGate = new DeferredGate();
        innerPanel.Children.Add(summaryGate);
        summaryGate.Bind(IsVisibleProperty, new Binding("DataContext.IsDetailView") {
            ElementName = "root",
            Converter = BoolConverters.Not
        });
        // Content is passed as a factory, so BuildHandRowSummary runs when the gate invokes it,
        // not here; the service-provider argument is ignored.
        summaryGate.DeferredContent = new Func<IServiceProvider, object>(_ => BuildHandRowSummary());

        var detailGate = new DeferredGate();
        innerPanel.Children.Add(detailGate);
        detailGate.Bind(IsVisibleProperty, new Binding("DataContext.IsDetailView") {
            ElementName = "root"
        });
        detailGate.DeferredContent = new Func<IServiceProvider, object>(_ => BuildHandRowDetail());

        return row;
    }
}
