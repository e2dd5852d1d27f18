/*
 * Registers three code-built data templates on this control, so each row item shown inside it is
 * drawn by the template matching its view-model type. Scored rows become a row control bound to
 * the whole item. Unscored rows become a badge and label whose brushes come from this control's
 * resources. Decision rows are built by BuildDecisionRow.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>Code-behind for the per-day drill detail card.</summary>
public partial class DrillDayDetailView : UserControl
{
    public DrillDayDetailView()
    {
        InitializeComponent();
        DataTemplates.Add(CreateScoredRowTemplate());
        DataTemplates.Add(CreateUnscoredRowTemplate());
        DataTemplates.Add(CreateDecisionRowTemplate());
    }

    private void InitializeComponent()
    {
            AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// The path-less Binding binds RowProperty to the row's DataContext itself, which is the whole
    /// row view model.
    /// </summary>
    private static IDataTemplate CreateScoredRowTemplate() =>
        new FuncDataTemplate<DrillDayDetailRowViewModel>((_, _) => new DrillDayDetailRowControl
        {
            [!DrillDayDetailRowControl.RowProperty] = new Binding()
        });

    /// <summary>
    /// Not static because FindBrush looks up resources through this control, once for every row the
    /// template builds.
    /// </summary>
    private IDataTemplate CreateUnscoredRowTemplate() =>
        new FuncDataTemplate<DrillDayUnscoredRowViewModel>((_, _) =>
        {
            var badgeText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 10,
                FontWeight = FontWeight.SemiBold,
                Foreground = FindBrush("BrushGreyscale200"),
                [!TextBlock.TextProperty] = new Binding(nameof(DrillDayUnscoredRowViewModel.BadgeText))
            };

            var badge = new Border
            {
                Height = 18,
                Padding = new Thickness(10, 0, 10, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Background = FindBrush("BrushGreyscale700"),
                CornerRadius = new CornerRadius(1000),
                Child = badgeText
            };

            var label = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = FindBrush("BrushGreyscale400"),
                [!TextBlock.TextProperty] = new Binding(nameof(DrillDayUnscoredRowViewModel.Label))
            };
            label.Classes.Add("label-xs");

            return new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Orientation = Orientation.Horizontal,
                Spacing = 8,
                Children = { badge, label }
            };
        });

    private IDataTemplate CreateDecisionRowTemplate() =>
        new FuncDataTemplate<DrillDayDecisionRowViewModel>((_, _) => BuildDecisionRow());

    /// <summary>
    /// Gives null when the key is not found or the resource is not a brush.
    /// </summary>
    private IBrush? FindBrush(string key) => this.FindResource(key) as IBrush;
}
