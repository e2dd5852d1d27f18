using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// One drill variant's card on the Insights tab, with a stack-up outcome chart.
/// </summary>
public partial class DrillInsightsView : UserControl
{
    /// <summary>
    /// Loads the XAML layout.
    /// </summary>
    public DrillInsightsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Builds a small centred caption whose text is bound to its data item.
    /// </summary>
    private TextBlock CreateCaption()
    {
        var caption = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };
        caption.Classes.Add("label-xs");
        // If the brush resource is missing or isn't a brush, the caption keeps its default
        // foreground.
        if (this.TryFindResource("BrushGreyscale500", out var brush) && brush is IBrush foreground)
        {
            caption.Foreground = foreground;
        }
        // A binding with no path takes the whole data item, so the caption shows the item's own
        // text.
        caption.Bind(TextBlock.TextProperty, new Binding());
        return caption;
    }
}
