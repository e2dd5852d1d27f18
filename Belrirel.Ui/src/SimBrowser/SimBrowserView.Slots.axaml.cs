using Avalonia;
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimBrowser;

public partial class SimBrowserView : UserControl
{
    // === Poker Table ===
    public static readonly StyledProperty<Control> PokerTableProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(PokerTable));

    // === Node Navigation ===
    public static readonly StyledProperty<Control> NodeNavigationProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(NodeNavigation));

    // === Strategy Legend ===
    public static readonly StyledProperty<Control> StrategyLegendProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(StrategyLegend));

    // === Strategy Color Bar ===
    public static readonly StyledProperty<Control> StrategyColorBarProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(StrategyColorBar));

    // === Suit Selector ===
    public static readonly StyledProperty<Control> SuitSelectorProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(SuitSelector));

    // === Hand Category Selector ===
    public static readonly StyledProperty<Control> HandCategorySelectorProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(HandCategorySelector));

    // === Combo Group Matrix ===
    public static readonly StyledProperty<Control> ComboGroupMatrixProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(ComboGroupMatrix));

    // === Combo Matrix Base ===
    public static readonly StyledProperty<Control> ComboMatrixBaseProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(ComboMatrixBase));

    // === Turn Heatmap Panel ===
    public static readonly StyledProperty<Control> TurnHeatmapPanelProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(TurnHeatmapPanel));

    // === Turn Heatmap Classes Panel ===
    public static readonly StyledProperty<Control> TurnHeatmapClassesPanelProperty =
        AvaloniaProperty.Register<SimBrowserView, Control>(nameof(TurnHeatmapClassesPanel));
}
