using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;

namespace Belrirel.Ui.Features.Reports
{
    public partial class AggregatedReportMobileView : UserControl
    {
        // Item template for the coloring options: one text line per option.
        private static readonly IDataTemplate ColorByOptionTemplate =
            new FuncDataTemplate<ReportColorByOption>((option, _) =>
                new TextBlock
                {
                    [!TextBlock.TextProperty] = new Binding(nameof(ReportColorByOption.DisplayName))
                });

        // Items panel that wraps its children in horizontal rows.
        private static readonly ITemplate<Panel?> HorizontalWrapPanelTemplate =
            new FuncTemplate<Panel?>(() =>
                new WrapPanel
                {
                    Orientation = Orientation.Horizontal
                });
    }
}
