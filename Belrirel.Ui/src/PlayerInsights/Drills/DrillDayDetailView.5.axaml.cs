/*
 * Provides three shared items-panel templates (an 8-unit vertical stack, a horizontal virtualizing
 * stack, and a stack whose spacing is bound), alongside the constructor that loads the view's
 * markup.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillDayDetailView : UserControl
{
    /// <summary>
    /// FuncTemplate runs its factory on each build, so every control using a static template gets
    /// its own panel instance.
    /// </summary>
    private static readonly ITemplate<Panel?> SpacedItemsPanel =
        new FuncTemplate<Panel?>(() => new StackPanel { Spacing = 8d });

    private static readonly ITemplate<Panel?> HorizontalItemsPanel =
        new FuncTemplate<Panel?>(() => new VirtualizingStackPanel
        {
            CacheLength = 0.5,
            Orientation = Orientation.Horizontal,
        });

    /// <summary>
    /// Spacing is resolved from the panel's inherited DataContext, so it follows that object's
    /// ItemSpacing value.
    /// </summary>
    private static readonly ITemplate<Panel?> BoundSpacingItemsPanel =
        new FuncTemplate<Panel?>(() => new StackPanel
        {
            [!StackPanel.SpacingProperty] = new Binding("ItemSpacing"),
        });

    public DrillDayDetailView()
    {
        InitializeComponent();
    }
}
