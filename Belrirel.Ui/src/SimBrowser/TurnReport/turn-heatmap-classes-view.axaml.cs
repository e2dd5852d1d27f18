using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>Renders the per-turn hand-class breakdown: made-hand and
/// draw rows, a filter mode, clear command and an all-turns /
/// selected-turn scope selector.</summary>
public partial class TurnHeatmapClassesView : UserControl
{
    /// <summary>
    /// Loads the AXAML, whose compiled bindings expect a TurnHeatmapViewModel DataContext.
    /// </summary>
    public TurnHeatmapClassesView() => InitializeComponent();
}
